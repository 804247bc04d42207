/*
 * Tests DataManager by booting the game with Boot.Start, changing saved state or granting items,
 * and then checking the in-memory fields, the PlayerPrefs keys and the UI panels the change
 * reaches. A restart with freshPrefs false checks persistence: anything asserted after it must
 * have been written by the earlier run and read back on start. All tests share static singletons
 * (DataManager.Instance, Payment, LPayment, GMGSDK, LBaseData.Overrides, Time). Tests that change
 * those settings put them back in finally blocks. The assembly also turns off parallel test runs,
 * so tests don't overlap on that shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DataManagerTests
{
    static DataManager Dm => DataManager.Instance;
    /// <summary>
    /// Reads the stock through Payment, not DataManager, so each assertion also proves that a grant
    /// reached the payment store.
    /// </summary>
    static int Count(ItemIdEnum id) => Payment.Instance.GetItem(id).Count;
    /// <summary>
    /// Adds a single unit through DataManager.AddGameItem. That is the path whose per-item rules
    /// (unlocks, VIP flags, stage raises) the tests below check.
    /// </summary>
    static void Grant(ItemIdEnum id) => Dm.AddGameItem(id, 1);
    /// <summary>
    /// Direct references to the saved arrays. Tests change their elements in place, then rely on
    /// SetSaveData or a restart to check what was stored.
    /// </summary>
    static DataManager.SavePlayer[] Heroes => Dm._savePlayers;
    static DataManager.PetProperty[] Pets => Dm._savePets;

    [Fact]
    public void FreshInstallRulesAndDeveloperUnlock()
    {
        Boot.Start();
        // On a fresh install only hero 0 is owned. No chapter is passed and no pet is chosen (both
        // -1), and isNoDead starts set.
        Assert.True(Heroes[0].isHave);
        Assert.All(Heroes.Skip(1), p => Assert.False(p.isHave));
        Assert.Equal((-1, -1, true), ((int)Dm.savePassChapterI, Dm.curPetI, (bool)Dm.isNoDead));
        // Each sampled key uses the highest index these tests use for that table: hero 4 skill 5,
        // pet 3 skill 2, hallow 4, chapter 29. So the first start must write defaults for every
        // entry, not only the first.
        foreach (string key in new[] { "Player4SaveSkillI5Level", "SavePetI3SaveSkillI2Level", "SaveHallowI4isTempUse", "chapter29Stars" })
            Assert.True(PlayerPrefs.HasKey(key), key);

        // The developer switch in the scene unlocks every chapter at start and saves it.
        Boot.Start(false, () => Resources.Load<GameObject>("Managers/InitSet").GetComponent<InitSet>().isPassAllChapter = true);
        // This start passes no scene callback, so the values checked below must come from
        // PlayerPrefs written during the previous start.
        Boot.Start(freshPrefs: false);
        // 29 is the highest chapter index used with chapterStars in these tests.
        Assert.Equal(29, (int)Dm.savePassChapterI);
        Assert.True(Dm.isPassStartCG && Dm.isBeBite && Dm.isOpenChapter4 && Dm.isTeachLevelUp && Pets[0].isHave);
        // The developer unlock also clears isNoDead, sets control kind 1 and selects pet 0, which
        // the grant of pet 0 above makes valid.
        Assert.False(Dm.isNoDead);
        Assert.Equal((1, 0), (Dm.controlKind, Dm.curPetI));
        // Nothing may have been recorded in PlayerLoop.errors across all the frames of both
        // starts.
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void ProgressSurvivesRestart()
    {
        Boot.Start();
        // h refers to the saved hero entry itself, so these writes change DataManager's state
        // directly. SetSaveData then writes the whole state to PlayerPrefs.
        DataManager.SavePlayer h = Heroes[2];
        h.isHave = true; h.isUse = true; h.level = 5; h.stageI = 3; h.weaponI = 1; h.petI = 2;
        h.saveWeapons[0].isHave = false; h.saveWeapons[2].isTempUse = true; h.saveSkills[5].skillLevel = 4;
        h.saveWeapons[1].isHave = true; h.saveWeapons[1].weaponLevel = 2; h.saveWeapons[1].weaponStageI = 2;
        DataManager.PetProperty pet = Pets[1];
        pet.isHave = true; pet.isTempUse = true; pet.petLevel = 7; pet.petStageI = 2; pet.saveSkills[2].skillLevel = 5;
        Dm._saveHallows[4].isHave = true; Dm._saveHallows[4].hallowLevel = 3; Dm._saveHallows[1].isTempUse = true;
        Dm.chapterStars[29] = 3; Dm.receiveBox[5] = true; Dm.savePassChapterI = 6; Dm.isNoDead = false;
        Dm.isVipby = true; Dm.isAllPetBuy = true; Dm.isPlaySkill2[4] = true;
        Dm.SetSaveData();

        Boot.Start(freshPrefs: false);
        h = Heroes[2];
        // Weapon 0 comes back owned even though it was cleared before saving. Weapon 2 keeps its
        // temp-use flag without being owned, so the two flags load independently.
        Assert.True(h.isHave && h.isUse && h.saveWeapons[0].isHave && h.saveWeapons[1].isHave && h.saveWeapons[2].isTempUse && !h.saveWeapons[2].isHave);
        Assert.Equal(new[] { 5, 3, 1, 2, 2, 2 }, new int[] { h.level, h.stageI, h.weaponI, h.petI, h.saveWeapons[1].weaponLevel, h.saveWeapons[1].weaponStageI });
        // Skills that were not touched load back at level 1. Only index 5 keeps the saved level 4.
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 4 }, h.saveSkills.Select(s => (int)s.skillLevel));
        pet = Pets[1];
        Assert.True(pet.isHave && pet.isTempUse);
        Assert.Equal(new[] { 7, 2 }, new int[] { pet.petLevel, pet.petStageI });
        Assert.Equal(new[] { 1, 1, 5 }, pet.saveSkills.Select(s => (int)s.skillLevel));
        Assert.True(Dm._saveHallows[4].isHave && Dm._saveHallows[1].isTempUse && Dm.receiveBox[5] && !Dm.receiveBox[0]);
        Assert.Equal(new[] { 3, 3, 6 }, new int[] { Dm._saveHallows[4].hallowLevel, Dm.chapterStars[29], Dm.savePassChapterI });
        Assert.True(Dm.isVipby && Dm.isAllPetBuy && Dm.isPlaySkill2[4]);
        // isVipzz was never set and must stay false, while the cleared isNoDead must not fall back
        // to its fresh-install true.
        Assert.False(Dm.isNoDead || Dm.isVipzz);
    }

    [Fact]
    public void HeroScreenPowerFromTablesAndWeaponRow()
    {
        Boot.Start();
        Grant(ItemIdEnum.DianZiGeMoLa);
        Grant(ItemIdEnum.YinHeHuoHua);
        // Zeroing the entry first shows that opening the hero screen itself recomputes the power.
        DataManager.fighterPower[0] = 0;
        Boot.Open<PanelSelectAoteman>(EnumUIType.PanelSelectAoteman);
        // Pet 0 lv1 (atk 40, life 400, crit .1 x.5, basic 50): 240 + 160 + 24 + 50 = 474.
        // Hero 0 lv1 (atk 100, life 1000, crit .05 x.5, dodge .03), relic 0 lv1 (+10%), weapon row 0
        // stage 1 lv1 (+20 atk, +100 life): atk 110+20+40/10 = 134, life 1100+100+40 = 1240.
        // 744 + 536 + 536*1.5*.05 (40.2) + 15 + 3*134/10 (40.2) + 474/10 (47.4) = 1422.8 -> 1423.
        Assert.Equal(1423, DataManager.fighterPower[0]);
        Grant(ItemIdEnum.HongLianZhiHun0);
        Grant(ItemIdEnum.LeiHuLiRen);
        // GetPower recomputes every hero's entry without reopening the screen, so fighterPower[2]
        // can be checked as well. The traces round to the nearest integer: 1726.8 goes to 1727 and
        // 2230.464 to 2230.
        Dm.GetPower();
        // Row 0 stage 3 (+60, +300): atk 174, life 1440 -> 864+696+52.2+15+52.2+47.4 = 1726.8.
        Assert.Equal(1727, DataManager.fighterPower[0]);
        // Hero 2 (atk 140, life 1400, crit .07, dodge .04) weapon 1 = row 7 (+60, +300, crit x+.1):
        // atk 218, life 1880 -> 1128+872+97.664+20+65.4+47.4 = 2230.464.
        Assert.Equal(2230, DataManager.fighterPower[2]);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void GiftPurchaseGrantsSavesAndShowsAwards()
    {
        Boot.Start();
        // Gift ids are 1 to 5 and 12, not a run of numbers, so gifts must be looked up by key,
        // never by position.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 12 }, Dm.giftDataConfig.Keys.OrderBy(k => k));
        PanelGift gift = Boot.Open<PanelGift>(EnumUIType.PanelGift);
        gift.Init(3, null);
        // Boot.Start leaves billing answering Fail, so Success is set only for this purchase.
        LPayment.Instance.TestAnswer = PayResultCode.Success;
        gift.OnClickBuy();
        PlayerLoop.Step();
        // Gift 3 sets the all-pets-bought state yet leaves pet 3 unowned, so isBuyAllPet does not
        // mean every pet's isHave is set.
        Assert.True(Dm.isBuyAllPet() && !Pets[3].isHave);
        Assert.Equal(10, Count(ItemIdEnum.DianZiGeMoLaSuiPian));
        Assert.Equal(10, Count(ItemIdEnum.ShengShouXiePaDunSuiPian));
        Item[] shown = Boot.Panel(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>().items;
        // Only active award slots are read. The three shown are a single item and the two stacks
        // of ten fragments counted above.
        Assert.Equal(new[] { "x1", "x10", "x10" }, shown.Where(i => i.gameObject.activeSelf).Select(i => i.textNum.text));
        // Pet 2 owned after the restart shows the gift's grant was saved to PlayerPrefs, not only
        // held in memory.
        Boot.Start(freshPrefs: false);
        Assert.True(Pets[2].isHave);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void GrantsReachPaymentEnergyAndUnlocks()
    {
        Boot.Start();
        foreach (ItemIdEnum id in new[] { ItemIdEnum.JinBi, ItemIdEnum.ZuanShi, ItemIdEnum.XingZhiChen, ItemIdEnum.AoTeShuiJing,
            ItemIdEnum.DianZiGeMoLaSuiPian, ItemIdEnum.JiFengBaLaiLuSuiPian, ItemIdEnum.ShiZiXingJiaLuMuSuiPian })
        {
            Dm.AddGameItem(id, 7);
            Dm.AddGameItem(id, 2);
            // The counts add up: 7 plus 2 gives 9, for currencies and fragments alike, starting
            // from zero on fresh prefs.
            Assert.Equal(9, Count(id));
        }
        // Energy is checked on EnargyManager as a change from its current value, because the start
        // may already have given some.
        int energy = EnargyManager.self.CurEnargy;
        Dm.AddGameItem(ItemIdEnum.TiLi, 5);
        Assert.Equal(energy + 5, EnargyManager.self.CurEnargy);
        // Each lookup's item grants what it names, whatever the count, saved at once.
        for (int i = 0; i < 5; i++)
        {
            Dm.AddGameItem(Dm.GetPlayerItemId(i), 0);
            Assert.Equal(1, PlayerPrefs.GetInt("Player" + i + "IsHave"));
            Dm.AddGameItem(Dm.GetHolyItemId(i), 0);
            Assert.Equal(1, PlayerPrefs.GetInt("SaveHallowI" + i + "IsHave"));
            for (int w = 1; w < 3; w++)
            {
                Dm.AddGameItem(Dm.GetWeaponItemId(i, w), 1);
                Assert.Equal(1, PlayerPrefs.GetInt("Player" + i + "SaveWeaponI" + w + "IsHave"));
            }
            Dm.AddGameItem(Dm.GetPetItemId(i), 1);
            // The expected key uses i % 4 because there are four pet slots, so the fifth lookup (i
            // = 4) is expected to unlock pet 0 again.
            Assert.Equal(1, PlayerPrefs.GetInt("SavePetI" + i % 4 + "IsHave"));
        }
        Assert.True(Pets[3].isHave);
        Assert.Equal(new[] { 0, 0, 1, 0, 0 }, Heroes.Select(p => (int)p.weaponI));
    }

    [Fact]
    public void WeaponStageAndPackRules()
    {
        Boot.Start();
        Grant(ItemIdEnum.YanZhiHun0);
        Grant(ItemIdEnum.HuoZhiHun0);
        Assert.Equal(2, (int)Heroes[0].saveWeapons[0].weaponStageI);
        Grant(ItemIdEnum.HongLianZhiHun0);
        Grant(ItemIdEnum.YanZhiHun0);
        // The stage is read from PlayerPrefs, so a stage raise is saved at once. Granting
        // YanZhiHun0 a second time doesn't lift the stage past 3.
        Assert.Equal(3, PlayerPrefs.GetInt("Player0SaveWeaponI0StageI"));

        // The current weapon is set to 2 first, and it is still 2 afterwards: the silver VIP pack
        // grants weapon 1 without equipping it.
        Heroes[2].weaponI = 2;
        Grant(ItemIdEnum.BaiYinVIP);
        Assert.True(Dm.isVipby && Heroes[2].isHave && Heroes[2].saveWeapons[1].isHave && Heroes[2].weaponI == 2);

        // The gold VIP pack grants pet 2 but not pet 0. For heroes 3 and 4 it grants and equips
        // weapon 2.
        Grant(ItemIdEnum.HuangJinVIP);
        Assert.True(Dm.isVipzz && Pets[2].isHave && !Pets[0].isHave);
        for (int i = 3; i < 5; i++)
            Assert.True(Heroes[i].isHave && Heroes[i].saveWeapons[2].isHave && Heroes[i].weaponI == 2);

        Grant(ItemIdEnum.QuanJueSeLiBao);
        // The all-heroes pack sets its purchase flag but doesn't itself unlock hero 1.
        Assert.True(Dm.isBuyQuanJueSeLiBao && Heroes[0].isHave && !Heroes[1].isHave);
        Grant(ItemIdEnum.ShouChongLiBao);
        // The first-charge pack grants hallow 3 and writes hasCharge as 1 to PlayerPrefs at once.
        Assert.True(Dm.hasCharge && Dm._saveHallows[3].isHave && PlayerPrefs.GetInt("hasCharge") == 1);
    }

    [Fact]
    public void TopBarRefreshesOnlyForCoinAndDiamondChanges()
    {
        Boot.Start();
        TopCompent top = Boot.Panel(EnumUIType.Top).GetComponent<TopCompent>();
        // This writes coins straight to PlayerPrefs, bypassing Payment, so the label picks up 777
        // only when a later refresh rereads the value.
        PlayerPrefs.SetInt(Payment.CountKey(ItemIdEnum.JinBi), 777);
        Payment.Instance.AddItem(ItemIdEnum.AoTeShuiJing, 5);
        Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 0);
        // Neither a crystal change nor a zero-diamond add refreshes the bar, so the coin label
        // still shows 0.
        Assert.Equal("0", top.coinsTX.text);
        Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 3);
        // A non-zero diamond change refreshes both labels, and that refresh pulls in the 777 coins
        // written above.
        Assert.Equal("777", top.coinsTX.text);
        Assert.Equal("3", top.diamondTX.text);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.Top);
        Payment.Instance.AddItem(ItemIdEnum.JinBi, 1);
        // Once Top is closed its component no longer updates, so the label stays at 777 even
        // though coins changed.
        Assert.Equal("777", top.coinsTX.text);
    }

    [Fact]
    public void ServerSwitchesSetGiftFlags()
    {
        // There are nine override keys but eight flags. GeneralControl is checked on its own,
        // below.
        string[] keys = { "isCGGift", "ShowBtUI", "isOneRoleGift", "isTwoRoleChoose", "isCanChapterBuy", "isTwoPetGift", "isThreePetChoose", "isFourRoleGift", "GeneralControl" };
        Func<bool[]> flags = () => new[] { Dm.isCGGift, Dm.ShowBtUI, Dm.isOneRoleGift, Dm.isTwoRoleChoose, Dm.isCanChapterBuy, Dm.isTwoPetGift, Dm.isThreePetChoose, Dm.isFourRoleGift };
        Boot.Start();
        Assert.All(flags(), Assert.False);
        Assert.True(Dm.isShowSecondPopup && Dm.isjsGiftShowNewImage);
        Assert.False(Dm.GeneralControl || Dm.isShopShowOnePercent || Dm.versionNumberPop);
        LPayment.PaySDK sdk = LPayment.Instance.paySDK;
        try
        {
            // Values in LBaseData.Overrides are read as server switches by the next start.
            foreach (string k in keys) LBaseData.Overrides[k] = "true";
            LBaseData.Overrides["isShowSecondPopup"] = "false";
            LBaseData.Overrides["isjsGiftShowNewImage"] = "false";
            // The comma-separated value becomes the list of gift ids 1 and 3.
            LBaseData.Overrides["ShowGiftsbox"] = "1,3";
            Boot.Start();
            Assert.All(flags(), Assert.True);
            Assert.False(Dm.isShowSecondPopup || Dm.isjsGiftShowNewImage);
            Assert.Equal(new[] { 1, 3 }, ShowGiftBox.self.giftIds);

            // With these pay SDK flags set, rerunning InitServerData turns ShowBtUI off. It also
            // turns on the one-percent shop entry and the version pop-up, while isCGGift stays on.
            sdk.IsSpecialUser = sdk.IsCMCard = sdk.IsCUCard = true;
            Dm.InitServerData();
            Assert.False(Dm.ShowBtUI);
            Assert.True(Dm.isCGGift && Dm.isShopShowOnePercent && Dm.versionNumberPop);

            // The operator channel turns all eight flags off even though the overrides still say
            // true. It restores isShowSecondPopup but not isjsGiftShowNewImage.
            LChannelID.IsOperators = true;
            Dm.InitServerData();
            Assert.All(flags(), Assert.False);
            Assert.True(Dm.isShowSecondPopup);
            Assert.False(Dm.isjsGiftShowNewImage);
        }
        finally
        {
            // These statics are shared by every test, so they are reset here whatever the outcome.
            LBaseData.Overrides.Clear();
            sdk.IsSpecialUser = sdk.IsCMCard = sdk.IsCUCard = LChannelID.IsOperators = false;
        }
    }

    [Fact]
    public void ShopVideosGrantCountAndShowAward()
    {
        Boot.Start();
        PanelShop shop = Boot.Open<PanelShop>(EnumUIType.PanelShop);
        ShopItem[] entries = shop.GetComponentsInChildren<ShopItem>(true);
        // GMGSDK still answers SUCCESS from Boot.Start, so the coin video counts as watched: 2000
        // coins, and the daily count goes to 1 in PlayerPrefs.
        entries.First(e => e.itemId == ItemIdEnum.ShopVideoCoin).OnClickBuy();
        Assert.Equal(2000, Count(ItemIdEnum.JinBi));
        Assert.Equal(1, PlayerPrefs.GetInt("curShopJinBiVideoCnt"));
        PanelGetNew award = Boot.Panel(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>();
        Assert.Equal("x2000", award.items[0].textNum.text);
        Assert.Equal("2000", Boot.Panel(EnumUIType.Top).GetComponent<TopCompent>().coinsTX.text);
        award.OnClickClose();

        // The entries were collected including inactive ones, so the diamond entry on page 1 could
        // be found before switching to it.
        shop.OnClickMenu(1);
        entries.First(e => e.itemId == ItemIdEnum.ShopVideoDiamond).OnClickBuy();
        Assert.Equal(15, Count(ItemIdEnum.ZuanShi));
        Assert.Equal(1, PlayerPrefs.GetInt("curShopZuanShiVideoCnt"));

        // -2 (role select): the count stops at its cap, the diamonds do not.
        for (int i = 0; i < 4; i++) IMO.IMOAds.THIS.CallShowVideoReward(-2);
        // Each of the four calls pays 20 diamonds, the x20 shown, so 80 in total is added to the
        // 15 from the shop video.
        Assert.Equal(15 + 80, Count(ItemIdEnum.ZuanShi));
        Assert.Equal(Dm.appointVideoCntConfig, PlayerPrefs.GetInt("curAppointPanelShowCnt"));
        Assert.Equal("x20", Boot.Panel(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>().items[0].textNum.text);
        // One more frame runs so that errors raised after the award panel appears are also caught.
        PlayerLoop.Step();
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void DailyAdCountersAndScreenAd()
    {
        Boot.Start();
        // Each start stores today's day of year as the last day seen.
        Assert.Equal(DateTime.Now.DayOfYear, PlayerPrefs.GetInt("saveLastPayDayOfYear"));
        PlayerPrefs.SetInt("curShopJinBiVideoCnt", 2);
        PlayerPrefs.SetInt("curReviveVideoCnt", 1);
        PlayerPrefs.SetInt("chapter3ReviveVideo", 0);
        Boot.Start(freshPrefs: false);
        // The per-chapter revive count comes from its own key: chapter 3 loads the saved 0, and
        // chapter 4, never saved, loads 1.
        Assert.Equal(new[] { 2, 1, 0, 1 }, new[] { Dm.curShopJinBiVideoCnt, Dm.curReviveVideoCnt, Dm.chapterReviveVideoCnt[3], Dm.chapterReviveVideoCnt[4] });
        // This always stores a different day: day 100 becomes 101, and day 365 becomes 1. So the
        // next start treats it as a new day.
        PlayerPrefs.SetInt("saveLastPayDayOfYear", DateTime.Now.DayOfYear % 365 + 1);
        Boot.Start(freshPrefs: false);
        Assert.Equal(new[] { 0, 0, 1 }, new[] { Dm.curShopJinBiVideoCnt, Dm.curReviveVideoCnt, Dm.chapterReviveVideoCnt[3] });
        // Defaulting to 9 proves the reset 0 was actually written back, not just left missing.
        Assert.Equal(0, PlayerPrefs.GetInt("curShopJinBiVideoCnt", 9));
        Assert.Equal(1, PlayerPrefs.GetInt("chapter3ReviveVideo"));

        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // The only visible effect of the interstitial call here is its console line, so output is
        // captured and counted. The fixed seed makes the random draws repeatable, and the range
        // accepts roughly half of the 1000 calls.
        UnityEngine.Random.seed = 7;
        try { for (int i = 0; i < 1000; i++) Dm.OpenScreenAdvertisement(1); }
        finally { Console.SetOut(old); }
        Assert.InRange(Regex.Matches(log.ToString(), "ShowAdsInterstitial").Count, 430, 580);
    }

    [Fact]
    public void VideoResultCodesRunCallbackOrTipAndFailAction()
    {
        Boot.Start();
        int ok = 0, fail = 0;
        Func<bool> watch = () => Dm.OnVideoGiftPackageClick(-101, null, () => ok++, () => fail++);
        // On SUCCESS the success callback runs once and the call returns true.
        Assert.True(watch());
        Assert.Equal((1, 0), (ok, fail));
        string[] keys = { "VipJump", "VideoPlayCD", "VideoPlayMax", "PlayOtherVideo", "NoData", "VideoJump", "UnknowData" };
        try
        {
            // Codes 1 to 7 map in order to the tip keys above. Each code returns false, shows its
            // tip formatted with 0 and runs the fail action.
            for (int c = 1; c <= 7; c++)
            {
                GMGSDK.TestAnswer = (AdPlayResultCode)c;
                Assert.False(watch());
                Assert.Equal(string.Format(LanguageManager.instance.GetString(keys[c - 1]), 0), Dm.panelShowTips.textTips.text);
            }
            // Without a fail action a failure only shows the tip, so fail stays at 7.
            Assert.False(Dm.OnVideoGiftPackageClick(-101, null, () => ok++));
            Assert.Equal((1, 7), (ok, fail));
            Assert.True(Dm.panelShowTips.objTips.activeSelf);

            GMGSDK.TestAnswer = AdPlayResultCode.SUCCESS;
            // On the Windows editor platform even SUCCESS returns false and runs the fail action.
            Application.platform = RuntimePlatform.WindowsEditor;
            Assert.False(watch());
            Assert.Equal((1, 8), (ok, fail));
        }
        finally { GMGSDK.TestAnswer = AdPlayResultCode.SUCCESS; }
    }

    [Fact]
    public void MonthCardRaisesOnlyTheFirstSubscribedEvent()
    {
        Boot.Start();
        Dm.CallMonthDel();
        // With no subscribers CallMonthDel only sets isHideMonth.
        Assert.True(Dm.isHideMonth);
        List<string> got = new List<string>();
        Dm.monthDelForDiamond += () => got.Add("diamond");
        Dm.monthDelForGold += () => got.Add("gold");
        Dm.CallMonthDel();
        Dm.monthDel += () => got.Add("month");
        Dm.CallMonthDel();
        Dm.CallMonthDelForDiamond();
        Dm.CallMonthDelForGold();
        // CallMonthDel raised gold rather than diamond while only those two were subscribed, then
        // raised only month once it existed. The direct calls each raise their own event.
        Assert.Equal(new[] { "gold", "month", "diamond", "gold" }, got);
    }

    [Fact]
    public void TutorialAndFingerHooks()
    {
        Boot.Start();
        // Ending a tutorial that never started must not fail.
        Dm.SetEndTeach();
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(3, 4, 0);
        Dm.SetStartTeach(new TeachStep { TeachTF = target });
        PanelTutorial tut = Boot.Panel(EnumUIType.PanelTutorial).GetComponent<PanelTutorial>();
        Assert.True(tut.objMask.activeSelf && tut.finger.gameObject.activeSelf);
        Assert.Equal(target.position, tut.finger.position);
        Dm.SetEndTeach();
        // Ending the tutorial removes the panel, not just hides it.
        Assert.Null(Boot.Panel(EnumUIType.PanelTutorial));

        Transform parent = new GameObject("fingers").transform;
        Dm.ShowFinger(new TipInfo { FingerParent = parent, TipParent = parent, destoryTm = 0.5f });
        GameObject timed = parent.GetChild(0).gameObject;
        Assert.True(timed.activeSelf && timed.GetComponent<FingerTip>() != null);
        PlayerLoop.Run(0.6f);
        // destoryTm 0.5 hides the finger by 0.6 seconds of frames.
        Assert.False(timed.activeSelf);

        Dm.ShowFinger(new TipInfo { FingerParent = parent, TipParent = parent });
        Dm.ShowFinger(new TipInfo { FingerParent = parent, TipParent = parent });
        Dm.HideFinger();
        Assert.True(parent.GetChild(1).gameObject.activeSelf);
        // HideFinger hides the most recent untimed finger (child 2) and leaves the earlier one
        // (child 1) shown.
        Assert.False(parent.GetChild(2).gameObject.activeSelf);
        // A second HideFinger, with child 1 still shown, must also run without error.
        Dm.HideFinger();
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void ItemLookupsFollowTheirTables()
    {
        Boot.Start();
        Func<int[], Func<int, ItemIdEnum>, int[]> map = (ids, f) => ids.Select(i => (int)f(i)).ToArray();
        // Index 8 gets the same id as index 0 in every table here, so out-of-range indexes give
        // index 0's item.
        Assert.Equal(new[] { 9, 59, 10, 11, 12, 9 }, map(new[] { 0, 1, 2, 3, 4, 8 }, Dm.GetPlayerItemId));
        Assert.Equal(new[] { 13, 14, 15, 53, 13 }, map(new[] { 0, 1, 2, 3, 8 }, Dm.GetPetItemId));
        Assert.Equal(new[] { 43, 42, 40, 39, 41, 43 }, map(new[] { 0, 1, 2, 3, 4, 8 }, Dm.GetHolyItemId));
        Assert.Equal(new[] { 28, 29, 30, 100, 28 }, map(new[] { 0, 1, 2, 3, 8 }, Dm.GetFragmentId));
        // GetUseItemId is checked for every ItemType value, in declaration order.
        Assert.Equal(new[] { 1, 2, 5, 6, 28, 29, 30, 100 }, Enum.GetValues(typeof(ItemType)).Cast<ItemType>().Select(t => (int)Dm.GetUseItemId(t)));
        // One row per hero. Columns 0 to 2 are weapon 0 at stages 1 to 3, column 3 is weapon 1 and
        // column 4 is weapon 2.
        int[,] weapons = { { 16, 17, 18, 19, 20 }, { 60, 61, 62, 63, 64 }, { 22, 23, 24, 25, 26 }, { 44, 45, 46, 27, 47 }, { 49, 50, 51, 48, 21 } };
        for (int h = 0; h < 5; h++)
        {
            for (int s = 1; s <= 3; s++)
            {
                Heroes[h].saveWeapons[0].weaponStageI = s;
                Assert.Equal(weapons[h, s - 1], (int)Dm.GetWeaponItemId(h, 0));
            }
            Assert.Equal(weapons[h, 3], (int)Dm.GetWeaponItemId(h, 1));
            Assert.Equal(weapons[h, 4], (int)Dm.GetWeaponItemId(h, 2));
            // Weapon index 5 gives weapon 2's id.
            Assert.Equal(weapons[h, 4], (int)Dm.GetWeaponItemId(h, 5));
        }
        Heroes[2].saveWeapons[0].weaponStageI = 4;
        Assert.Equal(ItemIdEnum.HuoZhiHun0, Dm.GetWeaponItemId(2, 0));
        // Both stage 4 and hero 7 give HuoZhiHun0 rather than any value from the table.
        Assert.Equal(ItemIdEnum.HuoZhiHun0, Dm.GetWeaponItemId(7, 1));
    }

    static IEnumerator After(IEnumerator wait, Action then)
    {
        // Yielding the inner enumerator makes the coroutine finish it before then() runs, so done
        // turns true only once GameDelayTime has ended.
        yield return wait;
        then();
    }

    [Fact]
    public void EffectLookupsPetChecksAndDelay()
    {
        Boot.Start();
        DataManager.BuffEffect frozen = Dm.getDebuffEffects(BiontType.Enemy)[0];
        Assert.Equal((AttackBuff.Frozen, 2f), (frozen.attackBuff, frozen.debuffTm));
        // Player types get null, not an empty list.
        Assert.Null(Dm.getDebuffEffects(BiontType.Player));
        // Set in the inspector; the data file leaves them empty.
        GameObject crit = Dm.hurtEffects[1].effects[0] = new GameObject("crit");
        AudioClip heavy = Dm.HitAudioClips[1].hitAC = new AudioClip();
        Assert.Same(crit, Dm.GetHurtEffect(HurtEffectType.Crit, 0));
        // Only one crit effect is set, so variant 1 is out of range.
        Assert.Throws<IndexOutOfRangeException>(() => Dm.GetHurtEffect(HurtEffectType.Crit, 1));
        Assert.Same(heavy, Dm.GetHitAc(PlayerHitAudioClip.Heavy));
        // The expected values fit 1000 + hero * 6 + skill, for example (2, 3) gives 1015. Pet ids
        // fit 10000 + pet * 3 + skill, so (3, 2) gives 10011.
        Assert.Equal(new[] { 1000, 1015, 1029 }, new[] { Dm.GetSkillDamageId(0, 0), Dm.GetSkillDamageId(2, 3), Dm.GetSkillDamageId(4, 5) });
        Assert.Equal(new[] { 10000, 10011 }, new[] { Dm.GetPetSkillDamageId(0, 0), Dm.GetPetSkillDamageId(3, 2) });

        Assert.False(Dm.isHavePet());
        Grant(ItemIdEnum.ShiZiXingJiaLuMu);
        Assert.True(Dm.isHavePet() && !Dm.isBuyAllPet());
        Grant(ItemIdEnum.ChongWuDaLiBao);
        Pets[3].isHave = false;
        // After the pet pack, clearing pet 3 still leaves isBuyAllPet true, so it doesn't check
        // every pet's ownership.
        Assert.True(Dm.isBuyAllPet());

        // At time scale 0 the one-second delay still ends between 0.9 and 1.1 real seconds. At 0.5
        // it needs between 1.9 and 2.1, so it counts scaled time unless the game is paused.
        foreach (var (scale, early) in new[] { (0f, 0.9f), (0.5f, 1.9f) })
        {
            bool done = false;
            Time.timeScale = scale;
            Dm.StartCoroutine(After(Dm.GameDelayTime(1f), () => done = true));
            PlayerLoop.Run(early);
            Assert.False(done);
            PlayerLoop.Run(0.2f);
            Assert.True(done);
        }
    }
}
