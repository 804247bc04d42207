// Hero and pet upgrade screens, the shop entries, and the 3D preview behind them.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HeroPetShopTests
{
    static DataManager Dm => DataManager.Instance;
    static UIManager Ui => Singleton<UIManager>.mInstance;
    static string L(string key) => LanguageManager.instance.GetString(key);
    static int Have(ItemIdEnum item) => Payment.Instance.GetItem(item).Count;

    /// <summary>
    /// Reads the six-digit power display. Digit i is worth 10 to the power i, and its value is the
    /// sprite name after its first nine characters. Hidden images count as 0, so active digits 3,
    /// 2, 4, 1 at places 0 to 3 read as 1423.
    /// </summary>
    static int Shown(Image[] digits)
    {
        int v = 0;
        for (int i = 0; i < 6; i++)
            if (digits[i].gameObject.activeSelf) v += int.Parse(digits[i].overrideSprite.name.Substring(9)) * (int)Math.Pow(10, i);
        return v;
    }

    static PanelAotemanUpdate OpenHero()
    {
        Boot.Start();
        PanelMain main = Boot.Panel(EnumUIType.PanelMain).GetComponent<PanelMain>();
        // Waiting past the main panel's waitTime lets the start click take effect.
        PlayerLoop.Run(main.waitTime + 0.5f);
        main.OnClickStart();
        PlayerLoop.Step();
        return Boot.Panel(EnumUIType.PanelSelectAoteman).GetComponent<PanelSelectAoteman>().panelAotemanUpdate;
    }

    static PanelSelectPet OpenPet()
    {
        OpenHero().panelSelectAoteman.OnClickPet();
        // 0.8 seconds lets the switch from the hero screen to the pet screen complete.
        PlayerLoop.Run(0.8f);
        return Boot.Panel(EnumUIType.PanelSelectPet).GetComponent<PanelSelectPet>();
    }

    static PanelShop OpenShop()
    {
        Boot.Start();
        PlayerLoop.Click(Boot.Panel(EnumUIType.Top).GetComponent<TopCompent>().btnShop.gameObject);
        PlayerLoop.Step();
        return Boot.Panel(EnumUIType.PanelShop).GetComponent<PanelShop>();
    }

    static ShopItem Entry(PanelShop shop, ItemIdEnum id) =>
        Array.Find(shop.GetComponentsInChildren<ShopItem>(true), s => s.itemId == id);

    static bool Shows(PanelShop shop, ItemIdEnum id)
    {
        // Switches to the page holding a child named after the item, so an entry is checked only
        // while its page is shown.
        shop.OnClickMenu(Array.FindIndex(shop.pages, p => p.transform.Find(id.ToString()) != null));
        PlayerLoop.Step();
        return Entry(shop, id).gameObject.activeSelf;
    }

    static void Buy(PanelShop shop, ItemIdEnum id)
    {
        Assert.True(Shows(shop, id));
        // Clicks through PlayerLoop, the same route as a tap, rather than calling OnClickBuy
        // directly.
        PlayerLoop.Click(Entry(shop, id).btnBuy.gameObject);
        PlayerLoop.Step();
    }

    [Fact]
    public void HeroUpgradeFromStart()
    {
        PanelAotemanUpdate up = OpenHero();
        Assert.Equal(DataManager.fighterPower[0], Shown(up.imgFightNum));
        Assert.False(up.updateContent.activeSelf);
        // The upgrade controls appear only after a 0.75-second delay.
        PlayerLoop.Run(0.75f);
        Assert.True(up.updateContent.activeSelf);
        Assert.True(up.gObjCoin.activeSelf);
        Assert.Equal(L("免费"), up.textCoin.text);

        int power1 = DataManager.fighterPower[0];
        Payment.Instance.AddItem(ItemIdEnum.AoTeShuiJing, 2);
        up.OnClickLevelUp();
        up.OnClickLevelUp();
        Assert.Equal(2, (int)Dm._savePlayers[0].level);
        // The level is checked both in memory and in PlayerPrefs, so a level-up is saved at once.
        Assert.Equal(2, PlayerPrefs.GetInt("Player0Level"));
        Assert.True(up.gObjCrystal.activeSelf);
        Assert.Equal("2", up.textCryStal.text);
        Assert.True(up.objUpPower.activeSelf);
        PlayerLoop.Run(1f);
        Assert.True(DataManager.fighterPower[0] > power1);
        // The power number catches up over time; after one second it must show the raised power.
        Assert.Equal(DataManager.fighterPower[0], Shown(up.imgFightNum));
        up.OnClickLevelUp();
        Assert.Equal(3, (int)Dm._savePlayers[0].level);
        Assert.Equal(0, Have(ItemIdEnum.AoTeShuiJing));
        // After the crystals run out at level 3, the next cost is 3000 coins.
        Assert.Equal("3000", up.textCoin.text);

        LPayment.Instance.TestAnswer = PayResultCode.Success;
        int power3 = DataManager.fighterPower[0];
        up.OnClickLevelMax();
        // A paid max raises the hero to the limit: level 10, stage 5.
        Assert.Equal(10, (int)Dm._savePlayers[0].level);
        Assert.Equal(5, (int)Dm._savePlayers[0].stageI);
        Assert.Equal(10, PlayerPrefs.GetInt("Player0Level"));
        PanelGetNew got = Boot.Panel(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>();
        got.OnClickClose();
        Assert.False(up.btnLevelUp.gameObject.activeSelf);
        Assert.False(up.btnLevelMax.gameObject.activeSelf);
        // 3.5 seconds lets the star display finish, up to the fifth star.
        PlayerLoop.Run(3.5f);
        Assert.True(up.prosperity.stars[4].activeSelf);
        Assert.True(DataManager.fighterPower[0] > power3);
        Assert.Equal(DataManager.fighterPower[0], Shown(up.imgFightNum));

        // The team and prosperity tabs are exclusive: opening one hides the other.
        up.OnclickTeam();
        Assert.True(up.team.gameObject.activeSelf);
        Assert.False(up.prosperity.gameObject.activeSelf);
        up.OnclickProsperity();
        Assert.True(up.prosperity.gameObject.activeSelf);
        Assert.False(up.team.gameObject.activeSelf);

        // Escape leaves the hero screen and returns to the main panel.
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
        Assert.Null(Boot.Panel(EnumUIType.PanelSelectAoteman));
        Assert.NotNull(Boot.Panel(EnumUIType.PanelMain));
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void HeroCostsLimitsAndShortfalls()
    {
        PanelAotemanUpdate up = OpenHero();
        PlayerLoop.Run(0.75f);
        DataManager.SavePlayer hero = Dm._savePlayers[0];
        // The cost currency and label follow the level. Level 9 shows 50 diamonds under the 升 级
        // key, and level 4 shows 4 crystals under the 进 阶 key.
        hero.level = 9;
        up.UpdateDisplay();
        Assert.True(up.gObjDiamond.activeSelf);
        Assert.False(up.gObjCoin.activeSelf);
        Assert.Equal("50", up.textDiamond.text);
        Assert.Equal(L("升 级"), up.textLevelUp.text);
        hero.level = 4;
        up.UpdateDisplay();
        Assert.Equal("4", up.textCryStal.text);
        Assert.Equal(L("进 阶"), up.textLevelUp.text);

        // Short of crystals: the buy pop-up opens and nothing is spent or raised.
        up.OnClickLevelUp();
        Assert.NotNull(Boot.Panel(EnumUIType.PanelTanChu));
        Assert.Equal(4, (int)hero.level);
        Ui.CloseUI(EnumUIType.PanelTanChu);

        // Unpaid one-click max changes nothing.
        up.OnClickLevelMax();
        Assert.Equal(4, (int)hero.level);
        Assert.Null(Boot.Panel(EnumUIType.PanelGetNew));

        // At the limit a paid max only refreshes, and both buttons hide.
        LPayment.Instance.TestAnswer = PayResultCode.Success;
        hero.level = 10;
        up.OnClickLevelMax();
        Assert.Null(Boot.Panel(EnumUIType.PanelGetNew));
        Assert.False(up.btnLevelUp.gameObject.activeSelf);
        Assert.False(up.btnLevelMax.gameObject.activeSelf);

        // An unowned hero shows only the buy button, and level-up leaves it as it is.
        up.panelSelectAoteman.OnClickSwitch(1);
        Assert.Equal(1, Dm.curPlayerI);
        Assert.True(up.btnBuy.gameObject.activeSelf);
        Assert.False(up.btnLevelUp.gameObject.activeSelf);
        PlayerLoop.Run(0.75f);
        up.OnClickLevelUp();
        // Hero 1 stays at level 1 because it is not owned.
        Assert.Equal(1, (int)Dm._savePlayers[1].level);

        // Its buy button grants it only when billing answers paid.
        LPayment.Instance.TestAnswer = PayResultCode.Fail;
        up.panelSelectAoteman.OnClickBuy();
        Assert.False(Dm._savePlayers[1].isHave);
        LPayment.Instance.TestAnswer = PayResultCode.Success;
        up.panelSelectAoteman.OnClickBuy();
        Assert.Equal(1, PlayerPrefs.GetInt("Player1IsHave"));
        // After the purchase the screen switches from the buy button to level-up without being
        // reopened.
        Assert.False(up.btnBuy.gameObject.activeSelf);
        Assert.True(up.btnLevelUp.gameObject.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void PetUpgradeFromStart()
    {
        PanelSelectPet ps = OpenPet();
        PanelPetUpdate pu = ps.panelPetUpdate;
        Assert.True(pu.gObjNotBuy.activeSelf);
        Assert.False(pu.gObjNotMax.activeSelf);
        Assert.True(pu.ygObj.gameObject.activeSelf);
        // The unowned pet 0 shows the not-bought group and a price of 10.
        Assert.Equal(string.Format(L("{0}元"), 10), pu.textRMB.text);

        Dm.AddGameItem(ItemIdEnum.DianZiGeMoLa, 1);
        // A grant doesn't refresh the open screen, so UpdateDisplay is called before the cost is
        // read.
        ps.UpdateDisplay();
        Assert.True(pu.gObjNotMax.activeSelf);
        Assert.Equal("300", pu.textCoin.text);
        Payment.Instance.AddItem(ItemIdEnum.JinBi, 1000);
        int power1 = DataManager.fighterPower[0];
        pu.OnClickLevelUp();
        pu.OnClickLevelUp();
        Assert.Equal(2, (int)Dm._savePets[0].petLevel);
        // 1000 − 700 = 300 coins, the cost shown before the clicks, is all the two clicks spend,
        // and the pet ends at level 2.
        Assert.Equal(700, Have(ItemIdEnum.JinBi));
        Assert.Equal(2, PlayerPrefs.GetInt("SavePetI0Level"));
        PlayerLoop.Run(1f);
        Assert.True(DataManager.fighterPower[0] > power1);
        Assert.Equal(DataManager.fighterPower[0], Shown(pu.imgFightNum));

        LPayment.Instance.TestAnswer = PayResultCode.Success;
        pu.OnClickLevelMax();
        // A paid max takes the pet to level 20, stage 5.
        Assert.Equal(20, (int)Dm._savePets[0].petLevel);
        Assert.Equal(5, (int)Dm._savePets[0].petStageI);
        Boot.Panel(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>().OnClickClose();
        Assert.False(pu.gObjNotBuy.activeSelf);
        Assert.False(pu.gObjNotMax.activeSelf);
        // Five seconds lets the power display finish counting up to the new value.
        PlayerLoop.Run(5f);
        Assert.Equal(DataManager.fighterPower[0], Shown(pu.imgFightNum));

        pu.OnclickDraw();
        Assert.NotNull(Boot.Panel(EnumUIType.PanelDraw));
        Ui.CloseUI(EnumUIType.PanelDraw);
        // With the draw panel closed, Escape leaves the pet screen for the hero screen.
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
        Assert.Null(Boot.Panel(EnumUIType.PanelSelectPet));
        Assert.NotNull(Boot.Panel(EnumUIType.PanelSelectAoteman));
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void PetCostsPricesAndPreview()
    {
        PanelSelectPet ps = OpenPet();
        PanelPetUpdate pu = ps.panelPetUpdate;
        Dm.AddGameItem(ItemIdEnum.DianZiGeMoLa, 1);
        Payment.Instance.AddItem(ItemIdEnum.DianZiGeMoLaSuiPian, 3);
        Dm._savePets[0].petLevel = 4;
        ps.UpdateDisplay();
        Assert.True(pu.gObjFragment.activeSelf);
        Assert.Equal("3", pu.textHaveFragment.text);
        // At level 4 the next step needs 5 fragments, of which 3 are held.
        Assert.Equal("/5", pu.textFragment.text);
        Assert.Equal(L("进 阶"), pu.textLevelUp.text);
        pu.OnClickLevelUp();
        Assert.NotNull(Boot.Panel(EnumUIType.PanelTanChu));
        Assert.Equal(4, (int)Dm._savePets[0].petLevel);
        // Short of fragments, no fragments are spent.
        Assert.Equal(3, Have(ItemIdEnum.DianZiGeMoLaSuiPian));
        Ui.CloseUI(EnumUIType.PanelTanChu);
        Dm._savePets[0].petLevel = 10;
        ps.UpdateDisplay();
        Assert.True(pu.gObjDiamond.activeSelf);
        Assert.False(pu.gObjFragment.activeSelf);
        // At level 10 the cost moves to 30 diamonds and the fragment group hides.
        Assert.Equal("30", pu.textDiamond.text);
        // Billing still answers Fail, so the max does nothing.
        pu.OnClickLevelMax();
        Assert.Equal(10, (int)Dm._savePets[0].petLevel);
        Assert.Null(Boot.Panel(EnumUIType.PanelGetNew));

        // Moving to an unowned pet previews the power it would add, and leaves it unowned.
        int owned = DataManager.fighterPower[0];
        ps.OnClickSwitch(1);
        PlayerLoop.Run(1f);
        Assert.False(Dm._savePets[1].isHave);
        // The preview adds the unowned pet's power to the shown number without changing its
        // ownership.
        Assert.True(Shown(pu.imgFightNum) > owned);
        Assert.True(SelectManager.self.uiPets[1].gameObject.activeSelf);
        Assert.Equal(string.Format(L("{0}元"), 12), pu.textRMB.text);
        // ShowBtUI swaps which price button is used; the price of 12 stays the same.
        Dm.ShowBtUI = true;
        ps.UpdateDisplay();
        Assert.True(pu.ksObj.gameObject.activeSelf);
        Assert.False(pu.ygObj.gameObject.activeSelf);
        Assert.Equal(string.Format(L("{0}元"), 12), pu.ksRMBText.text);

        // The switch is a relative step with wrap-around over four pets: from pet 1, +2 gives pet
        // 3. Earlier, −1 from pet 0 gave pet 3.
        ps.OnClickSwitch(2);
        Assert.Equal(3, Dm.curPetI);
        Assert.True(pu.diamondBuyTf.gameObject.activeSelf);
        Assert.False(pu.rmbBuyTf.gameObject.activeSelf);
        // Pet 3 is bought with 680 diamonds instead of money.
        Assert.Equal("680", pu.textDiamondBuy.text);

        // Short of diamonds, buying opens the buy pop-up; its paid pack resumes the purchase.
        PlayerLoop.Step();
        ps.OnClickBuy();
        Assert.False(Dm._savePets[3].isHave);
        PlayerLoop.Step();
        LPayment.Instance.TestAnswer = PayResultCode.Success;
        Boot.Panel(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>().OnClickBuy();
        Assert.Equal(1, PlayerPrefs.GetInt("SavePetI3IsHave"));
        // The pack bought from the pop-up gives 715 diamonds. The resumed purchase spends 680,
        // leaving 35.
        Assert.Equal(715 - 680, Have(ItemIdEnum.ZuanShi));
        Assert.False(pu.gObjNotBuy.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void ShopPacksFromStart()
    {
        PanelShop shop = OpenShop();
        // The shop opens on page 0.
        Assert.Equal(0, shop.currentIndex);
        Buy(shop, ItemIdEnum.JinBi10000);
        // Billing still answers Fail, so the pack grants nothing and no award shows.
        Assert.Equal(0, Have(ItemIdEnum.JinBi));
        Assert.Null(Boot.Panel(EnumUIType.PanelGetNew));

        LPayment.Instance.TestAnswer = PayResultCode.Success;
        // The amounts granted differ from the pack names, for example JinBi10000 grants 20000
        // coins and ZuanShi288 grants 165 diamonds.
        var packs = new (ItemIdEnum id, ItemIdEnum item, int n)[] {
            (ItemIdEnum.JinBi10000, ItemIdEnum.JinBi, 20000), (ItemIdEnum.JinBi50000, ItemIdEnum.JinBi, 65000),
            (ItemIdEnum.JinBi150000, ItemIdEnum.JinBi, 150000), (ItemIdEnum.ZuanShi288, ItemIdEnum.ZuanShi, 165),
            (ItemIdEnum.ZuanShi888, ItemIdEnum.ZuanShi, 715), (ItemIdEnum.ZuanShi1500, ItemIdEnum.ZuanShi, 1500) };
        foreach (var pack in packs)
        {
            int before = Have(pack.item);
            Buy(shop, pack.id);
            Assert.Equal(before + pack.n, Have(pack.item));
            PanelGetNew got = Boot.Panel(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>();
            Assert.Equal("x" + pack.n, got.items[0].textNum.text);
            Assert.True(Entry(shop, pack.id).objBuyEffect.activeSelf);
            got.OnClickClose();
        }
        // The buy effect turns off by about a second after the last purchase.
        PlayerLoop.Run(1.1f);
        Assert.False(Entry(shop, ItemIdEnum.ZuanShi1500).objBuyEffect.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void ShopGiftPacksAndVideos()
    {
        PanelShop shop = OpenShop();
        var gifts = new (ItemIdEnum id, int gift)[] {
            (ItemIdEnum.ShouChongLiBao, 1), (ItemIdEnum.BaiYinVIP, 2), (ItemIdEnum.ChongWuDaLiBao, 3),
            (ItemIdEnum.HuangJinVIP, 4), (ItemIdEnum.QuanJueSeLiBao, 5), (ItemIdEnum.SaiLuoGift, 12) };
        // Each gift entry opens PanelGift for its giftDataConfig id. It must list the same number
        // of awards, with the first one named. Billing still fails, so leaving with back buys
        // nothing.
        foreach (var g in gifts)
        {
            Buy(shop, g.id);
            PanelGift panel = Boot.Panel(EnumUIType.PanelGift).GetComponent<PanelGift>();
            var awards = Dm.giftDataConfig[g.gift];
            Assert.Equal(L(awards[0].itemEnum.ToString()), panel.items[0].textName.text);
            Assert.Equal(awards.Count, Array.FindAll(panel.items, i => i.gameObject.activeSelf).Length);
            panel.OnClickBack();
        }
        LPayment.Instance.TestAnswer = PayResultCode.Success;
        Buy(shop, ItemIdEnum.ShouChongLiBao);
        Boot.Panel(EnumUIType.PanelGift).GetComponent<PanelGift>().OnClickBuy();
        Assert.True(Dm.hasCharge);
        // The first-charge entry hides once hasCharge is set.
        Assert.False(Entry(shop, ItemIdEnum.ShouChongLiBao).gameObject.activeSelf);
        Boot.Panel(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>().OnClickClose();

        // Video entries: 2000 coins or 15 diamonds a view, three views a day, then a tip.
        for (int i = 0; i < 4; i++) Buy(shop, ItemIdEnum.ShopVideoCoin);
        // Only three of the four views pay: 6000 coins, plus the 20000 that came with the
        // first-charge pack bought above.
        Assert.Equal(6000 + 20000, Have(ItemIdEnum.JinBi));
        Assert.Equal(3, PlayerPrefs.GetInt("curShopJinBiVideoCnt"));
        Assert.Equal(L("DayCntNotEnough"), Dm.panelShowTips.textTips.text);
        Assert.True(Dm.panelShowTips.objTips.activeSelf);
        Buy(shop, ItemIdEnum.ShopVideoDiamond);
        // 15 diamonds from this view, plus the 200 the first-charge pack gave.
        Assert.Equal(215, Have(ItemIdEnum.ZuanShi));
        Assert.Equal(1, Dm.curShopZuanShiVideoCnt);
        Assert.NotNull(Boot.Panel(EnumUIType.PanelGetNew));
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void ShopOnePercentPack()
    {
        PanelShop shop;
        // The CM card flag is set only while the shop opens, yet the one-percent entry stays
        // available afterwards, since the shop was built with it.
        LPayment.Instance.paySDK.IsCMCard = true;
        try { shop = OpenShop(); }
        finally { LPayment.Instance.paySDK.IsCMCard = false; }
        ShopItem one = Entry(shop, ItemIdEnum.OnePercentLiBao);
        Buy(shop, ItemIdEnum.OnePercentLiBao);
        // An unpaid buy leaves the purchase flag false and shows no award.
        Assert.False((bool)Dm.isBuyOnePercent);
        Assert.Null(Boot.Panel(EnumUIType.PanelGetNew));

        LPayment.Instance.TestAnswer = PayResultCode.Success;
        Buy(shop, ItemIdEnum.OnePercentLiBao);
        Assert.Equal(50000, Have(ItemIdEnum.JinBi));
        Assert.Equal(100, Have(ItemIdEnum.ZuanShi));
        Assert.True(Dm._savePlayers[4].isHave);
        Assert.Equal(1, PlayerPrefs.GetInt("isBuyOnePercent"));
        Assert.NotNull(Boot.Panel(EnumUIType.PanelGetNew));
        Assert.False(one.gameObject.activeSelf);
        // Buying the one-percent pack also hides the all-heroes pack.
        Assert.False(Entry(shop, ItemIdEnum.QuanJueSeLiBao).gameObject.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void ShopEntriesHideWhenOwned()
    {
        PanelShop shop = OpenShop();
        ItemIdEnum[] packs = { ItemIdEnum.QuanJueSeLiBao, ItemIdEnum.ChongWuDaLiBao, ItemIdEnum.ShouChongLiBao,
            ItemIdEnum.SaiLuoGift, ItemIdEnum.HuangJinVIP, ItemIdEnum.BaiYinVIP };
        foreach (ItemIdEnum id in packs) Assert.True(Shows(shop, id));
        // On a fresh shop the one-percent pack and the month gift are hidden.
        Assert.False(Shows(shop, ItemIdEnum.OnePercentLiBao));
        Assert.False(Shows(shop, ItemIdEnum.MonthGift));

        // Part of each set owned: every pack stays.
        foreach (ItemIdEnum id in new[] { ItemIdEnum.AiKeSi, ItemIdEnum.AnYingAiKeSi, ItemIdEnum.DianZiGeMoLa,
            ItemIdEnum.ShengShouXiePaDun, ItemIdEnum.SaiLuo, ItemIdEnum.AoTeGuangHuan }) Dm.AddGameItem(id, 1);
        shop.UpdateDisplay();
        foreach (ItemIdEnum id in packs) Assert.True(Shows(shop, id));

        foreach (ItemIdEnum id in new[] { ItemIdEnum.HuangJinDiJia, ItemIdEnum.JiFengBaLaiLu, ItemIdEnum.YaTeLanDiSiZhiRen,
            ItemIdEnum.HuangJinVIP, ItemIdEnum.BaiYinVIP, ItemIdEnum.ShouChongLiBao }) Dm.AddGameItem(id, 1);
        shop.UpdateDisplay();
        // Once each set is complete all six packs hide, after an explicit UpdateDisplay.
        foreach (ItemIdEnum id in packs) Assert.False(Shows(shop, id), id.ToString());
        // Completing the hero set also saves the all-heroes pack flag.
        Assert.Equal(1, PlayerPrefs.GetInt("isBuyQuanJueSeLiBao"));
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void PreviewFollowsHeroAndPetScreens()
    {
        PanelAotemanUpdate up = OpenHero();
        SelectManager sm = SelectManager.self;
        UIRole hero0 = sm.uiPlayers[0];
        // Only hero 0's model exists at first. Other heroes are created when they are switched to.
        Assert.Single(Array.FindAll(sm.uiPlayers, r => r != null));
        Assert.Equal(EnumTotalStateMachine.comeIn, hero0.playerStateEnum);
        Assert.True(hero0.gameObject.activeSelf);
        Assert.True(sm.cameraTf.gameObject.activeSelf);
        // The camera is still moving in, between −2.2 and −0.01 on z, and settles at z −2.26 after
        // half a second.
        Assert.InRange(sm.cameraTf.position.z, -2.2f, -0.01f);
        PlayerLoop.Run(0.5f);
        Assert.True(sm.cameraTf.position == new Vector3(0, 0.27f, -2.26f));

        up.panelSelectAoteman.OnClickSwitch(1);
        Assert.True(sm.uiPlayers[1].gameObject.activeSelf);
        Assert.False(hero0.gameObject.activeSelf);
        up.panelSelectAoteman.OnClickSwitch(-1);
        // Switching back reuses the same hero object instead of creating a new one.
        Assert.Same(hero0, sm.uiPlayers[0]);
        Assert.True(hero0.gameObject.activeSelf);
        Assert.False(sm.uiPlayers[1].gameObject.activeSelf);

        up.panelSelectAoteman.OnClickPet();
        PlayerLoop.Run(0.3f);
        // The pet model is created between 0.3 and 0.45 seconds after the switch, then scales up
        // to full size by 0.8 seconds.
        Assert.Null(sm.uiPets[0]);
        PlayerLoop.Run(0.15f);
        Assert.True(sm.uiPets[0].gameObject.activeSelf);
        Assert.True(sm.uiPets[0].transform.localScale.x < 0.5f);
        PlayerLoop.Run(0.35f);
        Assert.True(sm.uiPets[0].transform.localScale == Vector3.one);
        // In the pet view the whole group shifts left and the stand is shown.
        Assert.True(sm.allRole.position == new Vector3(-0.77f, 0, 0));
        Assert.True(sm.tai.activeSelf);

        PanelSelectPet ps = Boot.Panel(EnumUIType.PanelSelectPet).GetComponent<PanelSelectPet>();
        // −1 from pet 0 wraps round to pet 3.
        ps.OnClickSwitch(-1);
        PlayerLoop.Step();
        Assert.True(sm.uiPets[3].gameObject.activeSelf);
        Assert.False(sm.uiPets[0].gameObject.activeSelf);
        ps.OnClickSwitch(1);
        PlayerLoop.Step();
        Assert.True(sm.uiPets[0].gameObject.activeSelf);
        Assert.False(sm.uiPets[3].gameObject.activeSelf);
        // Leaving before the next pet appears leaves its slot empty.
        ps.OnClickSwitch(1);
        ps.OnClickBack();
        PlayerLoop.Step();
        Assert.Null(sm.uiPets[1]);
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// Reads the facing of a preview model as the y rotation of its animator's transform.
    /// </summary>
    static float Yaw(UIRole r) => r.myAnimator.transform.localEulerAngles.y;

    [Fact]
    public void PreviewCameraAndYaws()
    {
        PanelAotemanUpdate up = OpenHero();
        SelectManager sm = SelectManager.self;
        // Showing the animator view hides AnimatorHide and closes the top bar; hiding it shows
        // AnimatorHide again.
        sm.AnimatorBtnShow(true);
        Assert.False(up.panelSelectAoteman.AnimatorHide.activeSelf);
        Assert.Null(Boot.Panel(EnumUIType.Top));
        sm.AnimatorBtnShow(false);
        Assert.True(up.panelSelectAoteman.AnimatorHide.activeSelf);

        sm.UpdateCamera(new Vector3(1, 0, -2), true);
        // UpdateCamera with true turns hero 0 to 150 degrees; with false it turns it to 180.
        Assert.Equal(150, Yaw(sm.uiPlayers[0]), 3);
        PlayerLoop.Step();
        // A new move first completes the running one.
        sm.MoveCamera(new Vector3(2, 0, -2));
        Assert.True(sm.cameraTf.localPosition == new Vector3(1, 0, -2));
        PlayerLoop.Run(0.3f);
        Assert.True(sm.cameraTf.localPosition == new Vector3(2, 0, -2));
        sm.UpdateCamera(Vector3.zero, false);
        Assert.Equal(180, Yaw(sm.uiPlayers[0]), 3);

        up.panelSelectAoteman.OnClickPet();
        PlayerLoop.Run(0.5f);
        Boot.Panel(EnumUIType.PanelSelectPet).GetComponent<PanelSelectPet>().OnClickSwitch(1);
        PlayerLoop.Step();
        // Opening the pet screen turns hero 0 to 160 degrees.
        Assert.Equal(160, Yaw(sm.uiPlayers[0]), 3);
        sm.PetUpdateCamera(Vector3.zero, true);
        // With true the pets turn to 175 and 160 degrees and the stand hides; with false they turn
        // to 190 and 180 and the stand shows.
        Assert.Equal(175, Yaw(sm.uiPets[0]), 3);
        Assert.Equal(160, Yaw(sm.uiPets[1]), 3);
        Assert.False(sm.tai.activeSelf);
        sm.PetUpdateCamera(Vector3.zero, false);
        Assert.Equal(190, Yaw(sm.uiPets[0]), 3);
        Assert.Equal(180, Yaw(sm.uiPets[1]), 3);
        Assert.True(sm.tai.activeSelf);

        // returnPet hides the pet, then it appears again on the next frame.
        sm.returnPet();
        Assert.False(sm.uiPets[1].gameObject.activeSelf);
        PlayerLoop.Step();
        Assert.True(sm.uiPets[1].gameObject.activeSelf);
        // Hero 0 ends back in the idle state.
        Assert.Equal(EnumTotalStateMachine.idle, sm.uiPlayers[0].playerStateEnum);
        Assert.Empty(PlayerLoop.errors);
    }
}
