/*
 * Drives the game's menu panels from xUnit facts. Each fact starts the game with Boot.Start,
 * advances frames with PlayerLoop (Step for one frame, Run for a span of seconds, Click,
 * PressKey), and then asserts on panel components, item counts from Payment, PlayerPrefs and
 * DataManager fields. The static helpers at the top wrap the UIManager singleton, language
 * lookups, item counts and panel lookups through Boot.Panel, so the facts read as user actions.
 * Every fact ends by asserting that PlayerLoop.errors is empty, so an error logged anywhere during
 * the run fails it even when the visible assertions pass.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the singleton's mInstance field directly rather than going through an accessor.
    /// </summary>
    static UIManager UI => Singleton<UIManager>.mInstance;
    /// <summary>
    /// Expected strings are resolved through LanguageManager, so assertions compare the localized
    /// text the panels display rather than the raw keys.
    /// </summary>
    static string L(string key) => LanguageManager.instance.GetString(key);
    static int Count(ItemIdEnum id) => Payment.Instance.GetItem(id).Count;
    /// <summary>
    /// Adds the difference between the target and the current count, which is negative when
    /// lowering. For example, at 150 held, SetCount(id, 120) calls AddItem(id, -30).
    /// </summary>
    static void SetCount(ItemIdEnum id, int n) => Payment.Instance.AddItem(id, n - Count(id));
    /// <summary>
    /// Returns null when the panel is not open. The condition uses Unity's object truth test, so a
    /// panel that Unity reports as destroyed also yields null instead of throwing.
    /// </summary>
    static T Comp<T>(EnumUIType t) where T : Component => Boot.Panel(t) ? Boot.Panel(t).GetComponent<T>() : null;
    static bool Open(EnumUIType t) => Boot.Panel(t) != null;
    /// <summary>
    /// Drops the first character of the count label before parsing. For example, "x2000" (checked
    /// further down) parses to 2000.
    /// </summary>
    static int Num(Item item) => int.Parse(item.textNum.text.Substring(1));
    /// <summary>
    /// Looks up the pay config for quantity 1 with the cash reason, so expected prompts are built
    /// from the same price the panel formats.
    /// </summary>
    static int Price(ItemIdEnum id) => Payment.Instance.GetPayConfigItem(id, 1, DealPayReason.CashReason).priceInRMB;

    /// <summary>
    /// The single Step after the key press lets the open panels handle Escape before the next
    /// assertion.
    /// </summary>
    static void Back()
    {
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
    }

    /// <summary>
    /// The frame step between OpenUI and the component lookup lets the panel instance come into
    /// being. InitBuy then receives the kind, the amount, an optional callback and any extra
    /// arguments, exactly as the game passes them.
    /// </summary>
    static PanelTanChu TanChu(int kind, int num, System.Action action = null, params object[] p)
    {
        UI.OpenUI(EnumUIType.PanelTanChu);
        PlayerLoop.Step();
        PanelTanChu tan = Comp<PanelTanChu>(EnumUIType.PanelTanChu);
        tan.InitBuy(kind, num, action, p);
        return tan;
    }

    /// <summary>
    /// selectChapterI is reset to 0 before opening, so the sweep panel found under PanelChapterGoal
    /// works on chapter 0 regardless of earlier state.
    /// </summary>
    static PanelSweep Sweep()
    {
        DataManager.Instance.selectChapterI = 0;
        UI.OpenUI(EnumUIType.PanelChapterGoal);
        PlayerLoop.Step();
        return Boot.Panel(EnumUIType.PanelChapterGoal).GetComponentInChildren<PanelSweep>();
    }

    /// <summary>
    /// After boot the main menu hides its buttons while the "chuchang" animation plays. Running
    /// exactly waitTime seconds reveals them, switches to the "xunhuan" loop and shows panelOnline.
    /// Escape on the main menu sets Application.isQuitting.
    /// </summary>
    [Fact]
    public void MainMenuPlaysIntroThenButtonsAndBackKeyQuits()
    {
        Boot.Start();
        PanelMain main = Comp<PanelMain>(EnumUIType.PanelMain);
        Assert.False(main.allButton[0].activeSelf);
        Assert.Equal("chuchang", main.spineAnim.AnimationName);
        PlayerLoop.Run(main.waitTime);
        Assert.True(main.allButton[5].activeSelf);
        Assert.Equal("xunhuan", main.spineAnim.AnimationName);
        Assert.True(main.panelOnline.gameObject.activeSelf);
        Back();
        Assert.True(Application.isQuitting);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void MainMenuButtonsMessagesAndSkippedIntro()
    {
        Boot.Start();
        PanelMain main = Comp<PanelMain>(EnumUIType.PanelMain);
        // A mail count of 2 shows the tips marker and a count of 0 hides it again.
        LAldenia.Instance.mailCountListener(2);
        Assert.True(main.mailTips.gameObject.activeSelf);
        LAldenia.Instance.mailCountListener(0);
        Assert.False(main.mailTips.gameObject.activeSelf);
        main.OnClickActivity();
        Assert.True(main.activityRect.gameObject.activeSelf);
        // With no internet the activity text is the network error string.
        Assert.Equal(L("数据异常，请检查你的网络"), main.activityText.text);
        LAldenia.Instance.IsHaveInternet = true;
        // The try/finally puts IsHaveInternet back to false even when the assertion inside fails.
        try
        {
            main.OnClickActivity();
            Assert.Equal(L("活动暂未开启，敬请期待"), main.activityText.text);
        }
        finally { LAldenia.Instance.IsHaveInternet = false; }

        main.OnClickConvert();
        main.OnClickConvert4399();
        Assert.True(main.panelCode.gameObject.activeSelf && main.panelCode4399.gameObject.activeSelf);
        // Passing false hides btnShowButton itself.
        main.OnClickShowButton(false);
        Assert.False(main.btnShowButton.gameObject.activeSelf);
        main.OnClickSetting();
        Assert.True(Open(EnumUIType.PanelGameSetting));
        main.OnClickExit();
        Assert.True(Application.isQuitting);
        // Login closes the main panel, opens PanelSevenLogin and activates camera index 1 in
        // Canvas3DManager.
        main.OnClickLogin();
        Assert.False(Open(EnumUIType.PanelMain));
        Assert.True(Open(EnumUIType.PanelSevenLogin));
        Assert.True(Canvas3DManager.Instance.cameras[1].gameObject.activeSelf);

        // Shown again before a start, the intro plays again; after a start it is skipped.
        UI.OpenUI(EnumUIType.PanelMain);
        PlayerLoop.Step();
        main = Comp<PanelMain>(EnumUIType.PanelMain);
        // Reopened before any start, the buttons are hidden again because the intro replays.
        Assert.False(main.allButton[0].activeSelf);
        // This first start is followed by closing the hero screen it opened, so the main panel can
        // be reopened in the started state.
        main.OnClickStart();
        UI.CloseUI(EnumUIType.PanelSelectAoteman);
        UI.OpenUI(EnumUIType.PanelMain);
        PlayerLoop.Step();
        main = Comp<PanelMain>(EnumUIType.PanelMain);
        Assert.True(main.allButton[0].activeSelf);
        Assert.Equal("xunhuan", main.spineAnim.AnimationName);
        main.OnClickStart();
        Assert.False(Open(EnumUIType.PanelMain));
        Assert.True(Open(EnumUIType.PanelSelectAoteman));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// Loading the "Clear" scene with the state set to GameRun goes through a timed bar: 32% after
    /// 0.25 s, the load's own progress of 30% after 1.4 s in total, and a switch to ChooseRole
    /// within one more second. The game-pool load then fills 0.3 of the bar after 0.5 s, and after
    /// two more seconds it shows 100%, closes itself and opens PanelChapterGoal.
    /// </summary>
    [Fact]
    public void LoadingBarsRunTheirStepsAndHandOver()
    {
        Boot.Start();
        PanelLoading loading = Boot.Open<PanelLoading>(EnumUIType.PanelLoading);
        Assert.Equal("0%", loading.progressNum.text);
        GameManager.Instance.gamestate = GameState.GameRun;
        loading.StartCoroutine(loading.LoadScene("Clear"));
        PlayerLoop.Run(0.25f);
        Assert.Equal("32%", loading.progressNum.text);
        // After the buffering bar, the bar shows the load's progress (0.3 when first read); the padding that
        // follows is not drawn.
        PlayerLoop.Run(1.15f);
        Assert.Equal("30%", loading.progressNum.text);
        // The state change has not happened yet at this point; it is checked again after the next
        // second.
        Assert.Equal(GameState.GameRun, GameManager.Instance.gamestate);
        PlayerLoop.Run(1f);
        Assert.Equal(GameState.ChooseRole, GameManager.Instance.gamestate);

        loading.SetLoadGamePool();
        PlayerLoop.Run(0.5f);
        // The third argument sets the precision to 2 decimal places, so small frame-timing drift
        // in fillAmount does not fail the check.
        Assert.Equal(0.3f, loading.progressImg.fillAmount, 2);
        PlayerLoop.Run(2f);
        Assert.False(Open(EnumUIType.PanelLoading));
        // The closed panel's label can still be read through the reference held since it was
        // opened.
        Assert.Equal("100%", loading.progressNum.text);
        Assert.True(Open(EnumUIType.PanelChapterGoal));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// Loading level 0 and running 0.1 s opens PanelChangeMode with the forward toggle on.
    /// </summary>
    [Fact]
    public void ChangeModeOpensOnFirstChapterAndSavesTheChosenScheme()
    {
        Boot.Start();
        LevelManger.Instance.loadGameLevel(0);
        PlayerLoop.Run(0.1f);
        GamePanel game = UI.panelGame;
        PanelChangeMode mode = Comp<PanelChangeMode>(EnumUIType.PanelChangeMode);
        Assert.True(mode.togForward.isOn);
        // The cross tutorial's anchor is moved to x = 7, so the finger position checked below
        // shows that the tutorial follows the chosen scheme.
        game.tutorialCorss.TeachTF.position = new Vector3(7, 0, 0);
        PlayerLoop.Click(mode.togCross.gameObject);
        Assert.False(mode.togForward.isOn);
        PlayerLoop.Click(mode.btnSure.gameObject);
        Assert.False(Open(EnumUIType.PanelChangeMode));
        // Confirming the cross scheme stores controlKind 2 and shows controlPad[1] instead of
        // controlPad[0].
        Assert.Equal(2, PlayerPrefs.GetInt("controlKind"));
        Assert.True(game.controlPad[1].activeSelf);
        Assert.False(game.controlPad[0].activeSelf);
        Assert.Equal(7, Comp<PanelTutorial>(EnumUIType.PanelTutorial).finger.position.x);
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// Picking cross and then forward leaves only forward on, and confirming stores controlKind 1,
    /// shows controlPad[0] and places the finger on the forward anchor at x = 3.
    /// </summary>
    [Fact]
    public void ChangeModeForwardExitAndNoTutorialAfterAPassedChapter()
    {
        Boot.Start();
        LevelManger.Instance.loadGameLevel(0);
        PlayerLoop.Run(0.1f);
        GamePanel game = UI.panelGame;
        PanelChangeMode mode = Comp<PanelChangeMode>(EnumUIType.PanelChangeMode);
        game.tutorialForward.TeachTF.position = new Vector3(3, 0, 0);
        PlayerLoop.Click(mode.togCross.gameObject);
        PlayerLoop.Click(mode.togForward.gameObject);
        Assert.False(mode.togCross.isOn);
        mode.OnClickSure();
        Assert.Equal(1, PlayerPrefs.GetInt("controlKind"));
        Assert.True(game.controlPad[0].activeSelf);
        Assert.Equal(3, Comp<PanelTutorial>(EnumUIType.PanelTutorial).finger.position.x);

        // Exit keeps the stored scheme; once a chapter is passed it starts no tutorial.
        UI.CloseUI(EnumUIType.PanelTutorial);
        // A passed chapter count of 1 is the condition under which no tutorial is started below.
        DataManager.Instance.savePassChapterI = 1;
        mode = Boot.Open<PanelChangeMode>(EnumUIType.PanelChangeMode);
        PlayerLoop.Click(mode.togCross.gameObject);
        // Exit is clicked after switching the toggle to cross; controlKind stays 1 because only
        // confirming saves.
        PlayerLoop.Click(mode.btnExit.gameObject);
        Assert.False(Open(EnumUIType.PanelChangeMode));
        Assert.Equal(1, DataManager.Instance.controlKind);
        Assert.False(Open(EnumUIType.PanelTutorial));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// Start, then fight, then chapter 3 goes through PanelLoading, and 3 s of frames are enough
    /// for it to finish into PanelChapterGoal with selectChapterI set to 3. A boss click instead
    /// sets the chapter and opens PanelBossChallenge directly, with no loading panel.
    /// </summary>
    [Fact]
    public void ChapterSelectLoadsIntoTheGoalPanelOrOpensTheBossScreen()
    {
        Boot.Start();
        Comp<PanelMain>(EnumUIType.PanelMain).OnClickStart();
        PlayerLoop.Step();
        Comp<PanelSelectAoteman>(EnumUIType.PanelSelectAoteman).OnClickFight();
        Comp<PanelSelectChapter>(EnumUIType.PanelSelectChapter).OnClickChapter(3);
        Assert.True(Open(EnumUIType.PanelLoading));
        PlayerLoop.Run(3f);
        Assert.Equal(3, DataManager.Instance.selectChapterI);
        Assert.True(Open(EnumUIType.PanelChapterGoal));
        Assert.False(Open(EnumUIType.PanelLoading) || Open(EnumUIType.PanelSelectChapter));

        // The back key leads from the goal to chapter select, and from there to the hero screen.
        Back();
        Assert.False(Open(EnumUIType.PanelChapterGoal));
        Assert.True(Open(EnumUIType.PanelSelectChapter));
        Back();
        Assert.False(Open(EnumUIType.PanelSelectChapter));
        // The hero screen is still open after the second Back, so fight can be clicked on it again
        // without reopening.
        Comp<PanelSelectAoteman>(EnumUIType.PanelSelectAoteman).OnClickFight();
        Comp<PanelSelectChapter>(EnumUIType.PanelSelectChapter).OnClickBoss(5);
        Assert.Equal(5, DataManager.Instance.selectChapterI);
        Assert.True(Open(EnumUIType.PanelBossChallenge));
        Assert.False(Open(EnumUIType.PanelSelectChapter));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// The counts are set before the boss panel opens, because its labels take their values when it
    /// is shown.
    /// </summary>
    [Fact]
    public void BossChallengeShowsCountsGoesBackAndStartsALevel()
    {
        Boot.Start();
        SetCount(ItemIdEnum.ZuanShi, 120);
        SetCount(ItemIdEnum.JinBi, 3400);
        UI.OpenUI(EnumUIType.PanelSelectChapter);
        PanelBossChallenge boss = Boot.Open<PanelBossChallenge>(EnumUIType.PanelBossChallenge);
        Assert.Equal("3400", boss.textCoin.text);
        // Five more ZuanShi are added after opening, yet the label still reads 120. This shows the
        // diamond label is not refreshed while the panel stays open.
        Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 5);
        Assert.Equal("120", boss.textDiamond.text);
        boss.OnClickBack();
        Assert.True(Open(EnumUIType.PanelSelectChapter));
        Assert.False(Open(EnumUIType.PanelBossChallenge));
        // Called on the panel reference kept from before the back click. It still sets chapter 2,
        // enters GameRun and opens GamePanel, and PanelBossChallenge is reported open again
        // afterwards.
        boss.OnClickCharacter(2);
        PlayerLoop.Step();
        Assert.Equal(2, DataManager.Instance.selectChapterI);
        Assert.Equal(GameState.GameRun, GameManager.Instance.gamestate);
        Assert.True(Open(EnumUIType.GamePanel) && Open(EnumUIType.PanelBossChallenge));
        Assert.False(Open(EnumUIType.PanelSelectChapter));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// The top bar mirrors the counts set here and shows the energy as "30/30".
    /// </summary>
    [Fact]
    public void TopBarShowsCountsCountdownAndOpensShopOrEnergy()
    {
        Boot.Start();
        TopCompent top = Comp<TopCompent>(EnumUIType.Top);
        SetCount(ItemIdEnum.ZuanShi, 77);
        SetCount(ItemIdEnum.JinBi, 1234);
        Assert.Equal("77", top.diamondTX.text);
        Assert.Equal("1234", top.coinsTX.text);
        Assert.Equal("30/30", top.enargyTX.text);
        PlayerLoop.Click(top.btnDiamond.gameObject);
        // The diamond button opens the shop on page 1, and the gold button opens it on page 0.
        Assert.Equal(1, Comp<PanelShop>(EnumUIType.PanelShop).currentIndex);
        PlayerLoop.Click(top.btnGold.gameObject);
        Assert.Equal(0, Comp<PanelShop>(EnumUIType.PanelShop).currentIndex);
        // The shop is moved to page 1 first, so the check below shows that the shop button always
        // lands on page 0.
        Comp<PanelShop>(EnumUIType.PanelShop).OnClickMenu(1);
        PlayerLoop.Click(top.btnShop.gameObject);
        Assert.Equal(0, Comp<PanelShop>(EnumUIType.PanelShop).currentIndex);

        // At 30 energy the energy button opens PanelTanChu with popup 2 shown.
        PlayerLoop.Click(top.btnEnergy.gameObject);
        Assert.True(Comp<PanelTanChu>(EnumUIType.PanelTanChu).gObjPopUp[2].activeSelf);
        UI.CloseUI(EnumUIType.PanelTanChu);
        // At 999 energy the same button shows the bar's Tips and opens no panel.
        EnargyManager.self.CurEnargy = 999;
        PlayerLoop.Click(top.btnEnergy.gameObject);
        Assert.True(top.Tips.gameObject.activeSelf);
        Assert.False(Open(EnumUIType.PanelTanChu));

        // At 0 energy a countdown replaces the count. It reads "04:59" after 1.1 s and "04:58" one
        // second later, so it moves one step per second.
        EnargyManager.self.CurEnargy = 0;
        PlayerLoop.Run(1.1f);
        Assert.Equal("04:59", top.enargyTX.text);
        PlayerLoop.Run(1f);
        Assert.Equal("04:58", top.enargyTX.text);
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// Opening from the energy button pauses time. The purchase takes the ZuanShi count from 130 to
    /// 30 (a cost of 100) and sets energy to 30, and both top-bar labels update at once. After 0.3
    /// s the panel has closed and the pause is lifted.
    /// </summary>
    [Fact]
    public void TanChuBuysEnergyWithDiamondsFromTheTopBar()
    {
        Boot.Start();
        TopCompent top = Comp<TopCompent>(EnumUIType.Top);
        SetCount(ItemIdEnum.ZuanShi, 130);
        EnargyManager.self.CurEnargy = 10;
        PlayerLoop.Click(top.btnEnergy.gameObject);
        PlayerLoop.Step();
        PanelTanChu tan = Comp<PanelTanChu>(EnumUIType.PanelTanChu);
        Assert.True(TimeScale.GetCurIsPause());
        PlayerLoop.Click(tan.btnBuyEnergy.gameObject);
        Assert.Equal(30, Count(ItemIdEnum.ZuanShi));
        Assert.Equal(30, EnargyManager.self.CurEnargy);
        Assert.Equal("30", top.diamondTX.text);
        Assert.Equal("30/30", top.enargyTX.text);
        PlayerLoop.Run(0.3f);
        Assert.False(Open(EnumUIType.PanelTanChu));
        Assert.False(TimeScale.GetCurIsPause());
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// With 30 ZuanShi, buying energy at kind 3 is short, so popup 3 offers the pack priced by
    /// ZuanShi288. Declining through btnBuyCoin while payment has no success answer closes the
    /// panel, unpauses and changes nothing.
    /// </summary>
    [Fact]
    public void TanChuShortfallOffersDiamondPacksAndGrantsOnlyWhenPaid()
    {
        Boot.Start();
        SetCount(ItemIdEnum.ZuanShi, 30);
        PanelTanChu tan = Boot.Open<PanelTanChu>(EnumUIType.PanelTanChu);
        tan.Init(3);
        PlayerLoop.Click(tan.btnBuyEnergy.gameObject);
        Assert.True(tan.gObjPopUp[3].activeSelf);
        Assert.Equal(string.Format(L("钻石不足，是否花费{0}元购买165钻石？"), Price(ItemIdEnum.ZuanShi288)), tan.textContent.text);
        PlayerLoop.Click(tan.btnBuyCoin.gameObject);
        Assert.False(Open(EnumUIType.PanelTanChu));
        Assert.False(TimeScale.GetCurIsPause());
        Assert.Equal(30, Count(ItemIdEnum.ZuanShi));
        Assert.Equal(30, EnargyManager.self.CurEnargy);
        // An amount of 200 makes the offer switch to the ZuanShi888 price and the larger pack.
        tan = TanChu(3, 200);
        Assert.Equal(string.Format(L("钻石不足，是否花费{0}元购买715钻石？"), Price(ItemIdEnum.ZuanShi888)), tan.textContent.text);

        // Paid: the 165 pack is granted, then the energy purchase it was opened for goes through.
        LPayment.Instance.TestAnswer = PayResultCode.Success;
        tan.Init(3);
        PlayerLoop.Click(tan.btnBuyEnergy.gameObject);
        PlayerLoop.Click(tan.btnBuyCoin.gameObject);
        // 30 held plus the 165 pack gives 195, and the energy purchase then spends 100, which
        // leaves 95. Energy goes from 30 to 50.
        Assert.Equal(95, Count(ItemIdEnum.ZuanShi));
        Assert.Equal(50, EnargyManager.self.CurEnargy);
        // Coins; without the second pop-up, payment starts at once.
        DataManager.Instance.isShowSecondPopup = false;
        int coins = Count(ItemIdEnum.JinBi);
        TanChu(2, 0);
        Assert.False(Open(EnumUIType.PanelTanChu));
        Assert.Equal(coins + 65000, Count(ItemIdEnum.JinBi));
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void TanChuConfirmPagesAndFragmentExchange()
    {
        Boot.Start();
        PanelTanChu tan = Boot.Open<PanelTanChu>(EnumUIType.PanelTanChu);
        // For kinds 1, 4 and 6 the callback checks whether the panel is already closed.
        // closedFirst being true proves the panel closes before the callback runs.
        foreach (int kind in new[] { 1, 4, 6 })
        {
            bool closedFirst = false;
            tan = TanChu(kind, 3, () => closedFirst = !Open(EnumUIType.PanelTanChu));
            // Kind 4 with an amount of 3 shows 150 in the text, inside markup tags.
            if (kind == 4) Assert.Contains(">150<", tan.textContent.text);
            PlayerLoop.Click(tan.btnBuyCoin.gameObject);
            Assert.True(closedFirst);
        }
        Assert.Equal(L("确定"), tan.textBtnBuy.text);

        // An unpaid diamond page leaves no purchase behind for the next confirm page.
        SetCount(ItemIdEnum.ZuanShi, 0);
        // No payment answer is set in this fact, so the kind 3 page is left unpaid. The kind 1
        // confirm that follows then spends nothing.
        PlayerLoop.Click(TanChu(3, 50).btnBuyCoin.gameObject);
        PlayerLoop.Click(TanChu(1, 40).btnBuyCoin.gameObject);
        Assert.Equal(0, Count(ItemIdEnum.ZuanShi));

        SetCount(ItemIdEnum.AoTeShuiJing, 5);
        SetCount(ItemIdEnum.DianZiGeMoLaSuiPian, 2);
        var use = new TempUse { curSelect = 0, itemIdEnum = ItemIdEnum.DianZiGeMoLaSuiPian };
        bool done = false;
        // The exchange spends 3 AoTeShuiJing (5 → 2) and grants 3 of the fragment named in TempUse
        // (2 → 5), then runs the callback.
        tan = TanChu(5, 3, () => done = true, use);
        Assert.Contains(L("电子哥莫拉碎片"), tan.textContent.text);
        PlayerLoop.Click(tan.btnBuyCoin.gameObject);
        Assert.True(done);
        Assert.Equal(2, Count(ItemIdEnum.AoTeShuiJing));
        Assert.Equal(5, Count(ItemIdEnum.DianZiGeMoLaSuiPian));
        // With only 2 AoTeShuiJing against 3 needed, the shortage text is shown. Clicking closes
        // the panel without running this callback, which would have reset done, and spends
        // nothing.
        tan = TanChu(5, 3, () => done = false, use);
        Assert.Equal(L("碎片不足,碎片可在关卡中获得,也可直接购买此宠物"), tan.textContent.text);
        PlayerLoop.Click(tan.btnBuyCoin.gameObject);
        Assert.True(done);
        Assert.Equal(2, Count(ItemIdEnum.AoTeShuiJing));
        Assert.False(Open(EnumUIType.PanelTanChu));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// The video button grants rewards by kind: 2000 JinBi for kind 2, 15 ZuanShi for kind 4, and 3
    /// of the selected fragment for kind 5. Each grant closes the panel and unpauses, and the kind
    /// 2 grant also raises the saved daily counter to 1 and shows "x2000" in PanelGetNew.
    /// </summary>
    [Fact]
    public void TanChuVideoRewardsFollowTheKindUpToTheDailyCap()
    {
        Boot.Start();
        SetCount(ItemIdEnum.JinBi, 0);
        SetCount(ItemIdEnum.ZuanShi, 0);
        PanelTanChu tan = Boot.Open<PanelTanChu>(EnumUIType.PanelTanChu);
        tan.InitBuy(2, 0, null);
        PlayerLoop.Click(tan.btnWatchVideo.gameObject);
        Assert.Equal(2000, Count(ItemIdEnum.JinBi));
        Assert.Equal(1, PlayerPrefs.GetInt("curJinBiTanChuangVideoShowCnt"));
        Assert.False(Open(EnumUIType.PanelTanChu));
        Assert.False(TimeScale.GetCurIsPause());
        Assert.Equal("x2000", Comp<PanelGetNew>(EnumUIType.PanelGetNew).items[0].textNum.text);
        PlayerLoop.Click(TanChu(4, 1).btnWatchVideo.gameObject);
        Assert.Equal(15, Count(ItemIdEnum.ZuanShi));
        PlayerLoop.Click(TanChu(5, 1, null, new TempUse { curSelect = 1, itemIdEnum = ItemIdEnum.ShengShouXiePaDunSuiPian }).btnWatchVideo.gameObject);
        Assert.Equal(3, Count(ItemIdEnum.ShengShouXiePaDunSuiPian));

        // Setting the counter to the configured cap makes the next kind 2 video grant nothing and
        // show the DayCntNotEnough tip. The panel then stays open until Back.
        DataManager.Instance.curJinBiTanChuangVideoShowCnt = DataManager.Instance.JinBiTanChuangVideoShowCntConfig;
        PlayerLoop.Click(TanChu(2, 0).btnWatchVideo.gameObject);
        Assert.Equal(2000, Count(ItemIdEnum.JinBi));
        Assert.Equal(L("DayCntNotEnough"), DataManager.Instance.panelShowTips.textTips.text);
        Back();
        Assert.False(Open(EnumUIType.PanelTanChu));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// A single sweep on chapter 0 takes energy from 30 to 29 and shows the success view. It grants
    /// between 200 and 400 JinBi, matching the first reward label, shows no second reward, and
    /// titles the result with the single-reward text.
    /// </summary>
    [Fact]
    public void SweepOnceSpendsEnergyAndGrantsTheRolledReward()
    {
        Boot.Start();
        PanelSweep sweep = Sweep();
        int coins = Count(ItemIdEnum.JinBi);
        PlayerLoop.Click(sweep.btnSweep.gameObject);
        PlayerLoop.Step();
        Assert.Equal("29", sweep.textCurrentEnergy.text);
        Assert.True(sweep.sweepSuccess.gameObject.activeSelf);
        Assert.False(sweep.sweep.gameObject.activeSelf);
        // The granted amount is read back from the label, because the reward is rolled and cannot
        // be known in advance.
        Assert.InRange(Num(sweep.item1[0]), 200, 400);
        Assert.Equal(coins + Num(sweep.item1[0]), Count(ItemIdEnum.JinBi));
        Assert.False(sweep.item1[1].gameObject.activeSelf);
        Assert.Equal(L("本次奖励"), sweep.firstGetText.text);
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// Ten sweeps take energy from 30 to 20 and show all ten reward rows. The JinBi and XingZhiChen
    /// totals grow by exactly the sum of the visible labels; a second reward appears only on some
    /// rows.
    /// </summary>
    [Fact]
    public void SweepTenAgainShortEnergyAndGiveUp()
    {
        Boot.Start();
        PanelSweep sweep = Sweep();
        int coins = Count(ItemIdEnum.JinBi), dust = Count(ItemIdEnum.XingZhiChen);
        PlayerLoop.Click(sweep.btnSweepTen.gameObject);
        Assert.Equal(20, EnargyManager.self.CurEnargy);
        for (int i = 0; i < 10; i++)
        {
            Assert.True(sweep.goReward[i].activeSelf);
            coins += Num(sweep.item1[i]);
            if (sweep.item2[i].gameObject.activeSelf) dust += Num(sweep.item2[i]);
        }
        Assert.Equal(coins, Count(ItemIdEnum.JinBi));
        Assert.Equal(dust, Count(ItemIdEnum.XingZhiChen));
        // A reward list height of 1366 is asserted to a precision of 1 decimal place.
        Assert.Equal(1366f, sweep.things.sizeDelta.y, 1);
        Assert.Equal(L("第一次奖励"), sweep.firstGetText.text);
        // The list scrolls a step every 10 seconds.
        PlayerLoop.Run(1f);
        Assert.Equal(0f, sweep.things.localPosition.y);
        PlayerLoop.Run(10f);
        Assert.Equal(64f, sweep.things.localPosition.y);

        // Sweeping again costs another 10 energy (20 → 10). At 9 energy the same button spends
        // nothing, grants nothing and opens the energy popup (index 2).
        PlayerLoop.Click(sweep.btnAgain.gameObject);
        Assert.Equal(10, EnargyManager.self.CurEnargy);
        EnargyManager.self.CurEnargy = 9;
        coins = Count(ItemIdEnum.JinBi);
        PlayerLoop.Click(sweep.btnAgain.gameObject);
        Assert.Equal(9, EnargyManager.self.CurEnargy);
        Assert.Equal(coins, Count(ItemIdEnum.JinBi));
        Assert.True(Comp<PanelTanChu>(EnumUIType.PanelTanChu).gObjPopUp[2].activeSelf);
        Back();
        // Giving up hides the success view and opens PanelTanChu on popup 0, which Back then
        // closes.
        PlayerLoop.Click(sweep.btnGiveUp.gameObject);
        Assert.False(sweep.sweepSuccess.gameObject.activeSelf);
        Assert.True(Comp<PanelTanChu>(EnumUIType.PanelTanChu).gObjPopUp[0].activeSelf);
        Back();
        // The sweep's back button closes the goal panel and returns to PanelSelectChapter.
        PlayerLoop.Click(sweep.btnBack.gameObject);
        Assert.False(Open(EnumUIType.PanelChapterGoal));
        Assert.True(Open(EnumUIType.PanelSelectChapter));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// A charge id of 12 shows page 0 and its description, and a charge id of 13 switches to page 4
    /// and hides page 0. Buy answers true and leaves the panel open. Back answers false, closes the
    /// panel and does not quit the game, since the panel takes the Escape and the main menu never
    /// sees it.
    /// </summary>
    [Fact]
    public void RoleBuyPanelPicksPageByChargeIdAndAnswersBuyAndBackKey()
    {
        Boot.Start();
        var answers = new List<bool>();
        PanelNewRoleBuyPanel role = Boot.Open<PanelNewRoleBuyPanel>(EnumUIType.PanelNewRoleBuyPanel);
        role.Init(12, answers.Add);
        Assert.True(role.titleImages[0].activeSelf && role.roleImages[0].activeSelf);
        Assert.Equal(L("花费十元购买艾克斯·超越"), role.textDescription.text);
        role.Init(13, answers.Add);
        Assert.False(role.titleImages[0].activeSelf);
        Assert.True(role.titleImages[4].activeSelf && role.roleImages[4].activeSelf);
        Assert.Equal(L("花费十二元购买海帕杰顿"), role.textDescription.text);
        PlayerLoop.Click(role.btnBuy.gameObject);
        Assert.True(Open(EnumUIType.PanelNewRoleBuyPanel));
        Back();
        Assert.Equal(new[] { true, false }, answers);
        Assert.False(Open(EnumUIType.PanelNewRoleBuyPanel));
        Assert.False(Application.isQuitting);
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// Charge id 9 shows title 4, hides the description button and the month text, and answers true
    /// on buy. The month-gift overload shows title 5 and builds its text from InitSet's title and
    /// money and the param's title.
    /// </summary>
    [Fact]
    public void SecondGiftPanelChargeAndMonthGiftModes()
    {
        Boot.Start();
        bool? answer = null;
        PanelNewSecondGiftPanel gift = Boot.Open<PanelNewSecondGiftPanel>(EnumUIType.PanelNewSecondGiftPanel);
        gift.Init(9, b => answer = b);
        Assert.True(gift.titleIma[4].activeSelf);
        Assert.False(gift.btnDsc.activeSelf || gift.monthText.gameObject.activeSelf);
        PlayerLoop.Click(gift.btnBuy.gameObject);
        Assert.True(answer);

        answer = null;
        var param = new MonthGiftCallbackParam { title = "Star Month" };
        gift.Init(param);
        Assert.True(gift.titleIma[5].activeSelf);
        Assert.False(gift.titleIma[4].activeSelf);
        Assert.Equal(string.Format(L("购买{0}即可获赠{1}，费用{2}元每月，每天可领取大量道具奖励，点击确认立即购买"),
            InitSet.instance.title, "Star Month", InitSet.instance.money), gift.monthText.text);
        // The description button opens PackageDsc with the param's title, and Back closes only
        // that panel.
        PlayerLoop.Click(gift.btnDsc);
        Assert.Equal("Star Month", Comp<PackageDsc>(EnumUIType.PackageDsc).textTitle.text);
        Back();
        Assert.False(Open(EnumUIType.PackageDsc));
        // In month mode buy and cancel write to param.answer. The callback from the charge-id Init
        // is never called again, so answer stays null, and cancel also closes the panel.
        PlayerLoop.Click(gift.btnBuy.gameObject);
        Assert.True(param.answer);
        PlayerLoop.Click(gift.btnCancel.gameObject);
        Assert.False(param.answer);
        Assert.Null(answer);
        Assert.False(Open(EnumUIType.PanelNewSecondGiftPanel));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// For chapter 2 the boss-appear path yields storyDialog[0] until that dialog's beShow is set,
    /// then storyDialog[1]; the chapter-end path yields nothing for chapter 2.
    /// </summary>
    [Fact]
    public void StoryDialogsShowOnceAndSavedFlagsSurviveARestart()
    {
        Boot.Start();
        StoryDialogMgr mgr = StoryDialogMgr.self;
        StoryDialog first = mgr.beShowDialog(2, DialogPath.Path_BossAppear);
        Assert.Same(mgr.storyDialog[0], first);
        Assert.Null(mgr.beShowDialog(2, DialogPath.Path_ChapterEnd));
        first.beShow = true;
        Assert.Same(mgr.storyDialog[1], mgr.beShowDialog(2, DialogPath.Path_BossAppear));
        // Flag 2 leaves beShowDialogFlag0 at 0, while flag 1 stores 1 there.
        mgr.SetShowDialogFlag(2);
        Assert.Equal(0, PlayerPrefs.GetInt("beShowDialogFlag0"));
        mgr.SetShowDialogFlag(1);
        Assert.Equal(1, PlayerPrefs.GetInt("beShowDialogFlag0"));
        // After SetInit, chapter 2 still yields storyDialog[1], so the shown state survives
        // reinitialisation.
        mgr.SetInit();
        Assert.Same(mgr.storyDialog[1], mgr.beShowDialog(2, DialogPath.Path_BossAppear));

        // Restarting with freshPrefs false keeps PlayerPrefs, so the saved flags still skip
        // storyDialog[0] for chapter 2, and chapter 3 yields storyDialog[2].
        Boot.Start(freshPrefs: false);
        mgr = StoryDialogMgr.self;
        Assert.Same(mgr.storyDialog[1], mgr.beShowDialog(2, DialogPath.Path_BossAppear));
        Assert.Same(mgr.storyDialog[2], mgr.beShowDialog(3, DialogPath.Path_BossAppear));
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void TipPassesClicksToTheHighlightedButtonAndFingerPulses()
    {
        Boot.Start();
        TopCompent top = Comp<TopCompent>(EnumUIType.Top);
        // The tip is instantiated from its Resources prefab under UIStart rather than opened
        // through UIManager.
        PanelTip tip = Object.Instantiate(Resources.Load<PanelTip>("UI/PanelTip"), UIStart.instance.transform);
        top.btnShop.transform.position = new Vector3(200, 100, 0);
        // Highlighting the shop button moves lightTf to that button's position and shows the tip
        // text with a vertical offset of -50. A click on the light then reaches the shop button
        // and opens PanelShop.
        tip.Init(true, top.btnShop.transform, true, "Tap the shop", new Vector3(0, -50, 0), false, 0);
        Assert.Equal(new Vector3(200, 100, 0), tip.lightTf.position);
        Assert.True(tip.lightTf.gameObject.activeSelf && tip.tipTF.gameObject.activeSelf);
        Assert.Equal("Tap the shop", tip.tipText.text);
        Assert.Equal(-50, tip.tipTF.localPosition.y);
        PlayerLoop.Click(tip.lightTf.gameObject);
        Assert.True(Open(EnumUIType.PanelShop));
        UI.CloseUI(EnumUIType.PanelShop);
        // Initialised with the highlight off, the background is hidden and a click on the light
        // opens nothing.
        tip.Init(false, null, false, null, Vector3.zero, true, 0);
        Assert.False(tip.bg.activeSelf);
        PlayerLoop.Click(tip.lightTf.gameObject);
        Assert.False(Open(EnumUIType.PanelShop));

        // A finger with destoryTm 1 pulses: its scale is below 1 after 0.25 s, and by 1.25 s it is
        // inactive.
        DataManager.Instance.ShowFinger(new TipInfo { FingerParent = top.btnGold.transform, TipParent = top.transform, destoryTm = 1 });
        FingerTip finger = top.btnGold.GetComponentInChildren<FingerTip>();
        PlayerLoop.Run(0.25f);
        Assert.True(finger.transform.localScale.x < 1f);
        PlayerLoop.Run(1f);
        Assert.False(finger.gameObject.activeSelf);
        DataManager.Instance.ShowFinger(new TipInfo { FingerParent = top.btnDiamond.transform, TipParent = top.transform });
        DataManager.Instance.HideFinger();
        // GetComponentInChildren is passed true so the lookup still finds the finger after
        // HideFinger has deactivated it.
        Assert.False(top.btnDiamond.GetComponentInChildren<FingerTip>(true).gameObject.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }
}
