/*
 * Drives the battle HUD through xUnit facts: Chapter boots the game, opens the boss-challenge
 * screen, picks a chapter, advances the simulated player loop and returns the UIManager's
 * GamePanel. Facts then call the panel's handlers or set DataManager, LevelManger and Player
 * fields directly. They advance time with PlayerLoop.Step or Run and check widgets,
 * Time.timeScale, the UI camera depth, PlayerPrefs and diamonds. Every fact ends by asserting that
 * PlayerLoop recorded no errors. The helpers Pet, Die and Tap give the save an owned pet, force a
 * death and send sky taps.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The battle HUD (GamePanel, QteMonsterBloodBar) from a chapter started on the boss screen.
public class BattleHudTests
{
    static DataManager Dm => DataManager.Instance;
    static LevelManger Lm => LevelManger.Instance;
    /// <summary>
    /// A panel counts as open when Boot.Panel finds one for the type.
    /// </summary>
    static bool Open(EnumUIType t) => Boot.Panel(t) != null;
    /// <summary>
    /// Current diamond count, read from the ZuanShi item held by Payment.
    /// </summary>
    static int Diamonds => Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count;

    /// <summary>
    /// The order matters: setup runs after Boot.Start, so its data changes overwrite the booted
    /// save, and before the chapter is chosen, so the battle starts with them. run is the simulated
    /// seconds played before the panel is returned; 0.5 s leaves the hero still coming in, which
    /// one fact relies on.
    /// </summary>
    static GamePanel Chapter(int i, Action setup = null, float run = 2f, bool fresh = true)
    {
        Boot.Start(fresh);
        setup?.Invoke();
        Boot.Open<PanelBossChallenge>(EnumUIType.PanelBossChallenge).OnClickCharacter(i);
        PlayerLoop.Run(run);
        return Singleton<UIManager>.mInstance.panelGame;
    }

    /// <summary>
    /// Marks pet i as owned at the given level and selects it; the level decides the switch count
    /// and pet time asserted later (level 3 gives one switch, 7 gives two, 12 gives three).
    /// </summary>
    static void Pet(int i, int level)
    {
        Dm._savePets[i].isHave = true;
        Dm._savePets[i].petLevel = level;
        Dm.curPetI = i;
    }

    /// <summary>
    /// Zeroes HP and calls ChargingBeforeDead, then steps one frame so the death has taken effect
    /// before the caller checks the revive panel.
    /// </summary>
    static void Die(GamePanel p)
    {
        Player.Instance.curHp = 0;
        p.ChargingBeforeDead();
        PlayerLoop.Step();
    }

    /// <summary>
    /// All n sky clicks land in the same frame, with no time passing between them.
    /// </summary>
    static void Tap(GamePanel p, int n)
    {
        for (int i = 0; i < n; i++) p.OnClickSky(new PointerEventData(EventSystem.current));
    }

    [Fact]
    public void HudStartShowsGoalWatchPadHeadsAndNames()
    {
        GamePanel p = Chapter(1, () => Pet(1, 7));
        Assert.True(p.normalAlarm.activeSelf);
        Assert.Equal("击杀5只" + Lm.EnemyName(EnemyType.ZhuMu) + "击败" + Lm.EnemyName(EnemyType.GeErZanBoss) + "237秒内通关", p.textNormalAlarm.text);
        Assert.True(p.gObjWatch.activeSelf);
        Assert.False(p.gObjWatchRed.activeSelf);
        // The watch counts down the chapter's time limit, so one more simulated second moves it
        // from 03:56 to 03:55.
        Assert.Equal("03:56", p.textWatch.text);
        PlayerLoop.Run(1f);
        Assert.Equal("03:55", p.textWatch.text);
        // Control kind 1 opens the mode-choice panel and shows pad 0; the story-dialog fact shows
        // that kind 2 skips the panel.
        Assert.True(Open(EnumUIType.PanelChangeMode));
        Assert.Equal(1, Dm.controlKind);
        Assert.True(p.controlPad[0].activeSelf);
        Assert.False(p.controlPad[1].activeSelf);
        // Head images are indexed by character: the default hero 0 and pet 1, which Pet selected.
        Assert.Same(p.spAoteman[0], p.imgHeadAtm[0].sprite);
        Assert.Same(p.spPet[1], p.imgHeadPet[1].sprite);
        Assert.EndsWith("  等级:1", p.textHeroName.text);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void SkillRunsOffCooldownWithFillAndSecondsAndJump()
    {
        GamePanel p = Chapter(1);
        Player hero = Player.Instance;
        p.OnClickSkill(0);
        PlayerLoop.Step();
        Assert.Equal(PlayerStateType.Skill, hero.stateType);
        // The asserted values fit a 5-second cooldown: 1.5 s in, 3.5 s are left, so the text reads
        // 3 and the fill is 0.7.
        PlayerLoop.Run(1.5f);
        Assert.Equal("3", p.textSkillCD[0].text);
        Assert.InRange(p.imgSkillCD[0].fillAmount, 0.68f, 0.71f);
        // A second press while the skill plays returns the hero to Idle rather than casting again.
        p.OnClickSkill(0);
        Assert.Equal(PlayerStateType.Idle, hero.stateType);
        p.OnClickJump();
        Assert.Equal(PlayerStateType.Jump, hero.stateType);
        // Four more seconds end the cooldown, which clears the text and fill and lets the skill
        // cast again.
        PlayerLoop.Run(4f);
        Assert.Equal("", p.textSkillCD[0].text);
        Assert.Equal(0f, p.imgSkillCD[0].fillAmount);
        p.OnClickSkill(0);
        Assert.Equal(PlayerStateType.Skill, hero.stateType);

        // The top bar's energy pop-up pauses the battle at each opening.
        TopCompent top = Boot.Panel(EnumUIType.Top).GetComponent<TopCompent>();
        // The pop-up is opened and closed twice, so both the pause and its undo are checked on
        // repeat.
        for (int i = 0; i < 2; i++)
        {
            PlayerLoop.Click(top.btnEnergy.gameObject);
            PlayerLoop.Step();
            Assert.Equal(0f, Time.timeScale);
            Boot.Panel(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>().OnClickBack();
            Assert.Equal(1f, Time.timeScale);
        }
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void KoGaugeButtonEffectFingerOnceAndKoWord()
    {
        GamePanel p = Chapter(1);
        // CurDodgeRate feeds the KO gauge as a percent. 120 shows as 100% with a full fill, so the
        // gauge is capped.
        Lm.CurDodgeRate = 50;
        PlayerLoop.Step();
        Assert.Equal("50%", p.textKO.text);
        Assert.Equal(0.5f, p.imgKO.fillAmount);
        Assert.DoesNotContain(p.effectBtnKO, e => e.activeSelf);
        Lm.CurDodgeRate = 120;
        PlayerLoop.Step();
        Assert.Equal("100%", p.textKO.text);
        Assert.Equal(1f, p.imgKO.fillAmount);
        Assert.True(p.effectBtnKO[0].activeSelf);
        // A full gauge sets isSetFatal in PlayerPrefs and adds one finger tip; a later refill must
        // not add a second.
        Assert.Equal(1, PlayerPrefs.GetInt("isSetFatal"));
        Assert.Single(p.tipInfoFatal.FingerParent.GetComponentsInChildren<FingerTip>(true));
        // An enemy is listed so that OnClickKO has a target; the KO empties LevelEnemys.
        Lm.LevelEnemys.Add(new GameObject("enemy"));
        p.OnClickKO();
        // During the KO the UI camera sits at depth 20 and the HUD is hidden. The effect shows by
        // 0.6 s and is gone by 3.8 s, when depth 2 and the HUD return.
        Assert.Equal(20, UIStart.instance.UICamera.depth);
        Assert.False(p.AllUI[0].activeSelf);
        PlayerLoop.Run(0.6f);
        Assert.True(p.effectKO[0].activeSelf);
        PlayerLoop.Run(3.2f);
        Assert.False(p.effectKO[0].activeSelf);
        Assert.True(p.AllUI[0].activeSelf);
        Assert.Equal(2, UIStart.instance.UICamera.depth);
        Assert.Empty(Lm.LevelEnemys);
        Assert.Equal("0%", p.textKO.text);
        Lm.CurDodgeRate = 100;
        PlayerLoop.Step();
        Assert.Single(p.tipInfoFatal.FingerParent.GetComponentsInChildren<FingerTip>(true));
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void SwitchSummonsPetWithCardTimerAndSwitchesBackAtZero()
    {
        GamePanel p = Chapter(1, () => Pet(1, 7));
        // Summoning freezes time while the call-pet effect plays, using the card texture of pet 1.
        p.OnClickSwitchRole();
        PlayerLoop.Step();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(p.effectCallPet.activeSelf);
        Assert.Same(p.gObjPetCardTexture[1], p.gObjPetCard.texture);
        // After 1.5 s the pet is out and time runs again. Level 7 allows two switches, so one use
        // leaves the times fill at 0.5, and the pet timer starts from 20 s.
        PlayerLoop.Run(1.5f);
        Assert.True(Lm.CurIsUsePet);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(p.effectCallPet.activeSelf);
        Assert.True(p.timeBar.activeSelf && p.btnBigPet.gameObject.activeSelf && p.btnSmallAoteman.gameObject.activeSelf);
        Assert.False(p.xuetiao.activeSelf || p.btnBigAoteman.gameObject.activeSelf || p.btnSmallPet.gameObject.activeSelf || p.gObjKO.activeSelf);
        Assert.Equal(0.5f, p.imgPetTimes[0].fillAmount);
        Assert.StartsWith("00:19.", p.textCountDown.text);
        PlayerLoop.Run(10f);
        Assert.StartsWith("00:09.", p.textCountDown.text);
        Assert.InRange(p.imgPetTime.fillAmount, 0.45f, 0.5f);
        // Once the 20 s run out, the pet leaves, the hero is the scene's hero again and the hero
        // widgets return.
        PlayerLoop.Run(10.1f);
        Assert.False(Lm.CurIsUsePet);
        Assert.Same(SceneManager.Instance.hero, Player.Instance);
        Assert.True(p.xuetiao.activeSelf && p.btnBigAoteman.gameObject.activeSelf && p.btnSmallPet.gameObject.activeSelf && p.gObjKO.activeSelf);
        Assert.False(p.timeBar.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void PauseContinueAndExitBackToHeroScreenResettingTrials()
    {
        // Hero 2 at level 5 and pet 3 are chosen so the exit can be seen to reset them: afterwards
        // curPetI is 0 and hero 2 is back at level 1.
        GamePanel p = Chapter(1, () => { Dm.curPlayerI = 2; Dm._savePlayers[2].level = 5; Dm.curPetI = 3; });
        p.OnClickPause();
        Assert.True(p.tfPause.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        p.OnClickPauseContinue();
        Assert.False(p.tfPause.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        p.OnClickPause();
        p.OnClickPauseExit();
        Assert.True(p.tfExit.gameObject.activeSelf);
        Assert.False(p.tfPause.gameObject.activeSelf);
        p.OnClickExitGiveUp();
        Assert.False(p.tfExit.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Escape reaches the panel only through the next Step, which reopens the pause panel.
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
        Assert.True(p.tfPause.gameObject.activeSelf);
        p.OnClickPauseExit();
        p.OnClickExitSure();
        Assert.True(Open(EnumUIType.PanelLoading));
        PlayerLoop.Run(3f);
        Assert.True(Open(EnumUIType.PanelSelectAoteman));
        Assert.False(Open(EnumUIType.GamePanel) || Open(EnumUIType.PanelLoading));
        Assert.Equal(0, Dm.curPetI);
        Assert.Equal(1, (int)Dm._savePlayers[2].level);
        // Leaving must also drop this panel's back-key handler from UIManager.PanelAction.
        Assert.DoesNotContain(Singleton<UIManager>.mInstance.PanelAction, a => a.Target == (object)p);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void DeathShowsReviveCountdownThenFailure()
    {
        // With isNoDead cleared, the first revive costs 100 diamonds instead of being free.
        GamePanel p = Chapter(2, () => Dm.isNoDead = false);
        Die(p);
        Assert.True(p.tfRevive.gameObject.activeSelf);
        Assert.False(p.AllUI[0].activeSelf);
        Assert.Equal("100钻石复活", p.textRevive.text);
        // countDown holds one image per remaining second: index 9 shows first, and each second
        // moves the shown image down one.
        Assert.True(p.countDown[9].gameObject.activeSelf);
        PlayerLoop.Run(1f);
        Assert.True(p.countDown[8].gameObject.activeSelf);
        Assert.False(p.countDown[9].gameObject.activeSelf);
        // About 8.5 s after the death the HUD is still open; one more second brings the failure
        // panel and the Failed state.
        PlayerLoop.Run(7.5f);
        Assert.True(Open(EnumUIType.GamePanel));
        PlayerLoop.Run(1f);
        Assert.True(Open(EnumUIType.PanelFailure));
        Assert.False(Open(EnumUIType.GamePanel));
        Assert.Equal(GameState.Failed, GameManager.Instance.gamestate);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void QteButtonSequenceLeadsToTapPhaseThatEnds()
    {
        // With savePassChapterI at 0 this QTE shows three buttons; the tutorial fact leaves it
        // unset and gets two buttons and a tutorial.
        GamePanel p = Chapter(1, () => Dm.savePassChapterI = 0);
        // Starting a QTE freezes time, raises the UI camera to depth 20 and swaps otherButton for
        // the QTE buttons.
        p.SetQte(true);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(20, UIStart.instance.UICamera.depth);
        Assert.True(p.btnQte.activeSelf && p.qteTips.activeSelf);
        Assert.False(p.otherButton[0].activeSelf);
        PlayerLoop.Run(1.7f);
        var shown = GamePanel.currentButton.ToList();
        Assert.Equal(3, shown.Count);
        // Any two shown buttons must be at least 108 apart on both axes.
        foreach (CurrentButton a in shown)
            foreach (CurrentButton b in shown.Where(b => b != a))
                Assert.True(Mathf.Abs(a.x - b.x) >= 108 && Mathf.Abs(a.y - b.y) >= 108);
        foreach (CurrentButton b in shown) PlayerLoop.Click(b.btnObj);
        // Clicking all three brings a fourth button. Clicking that one ends the button phase,
        // resumes time, sets depth 10 and starts the tap phase.
        PlayerLoop.Run(0.8f);
        Assert.Equal(4, GamePanel.currentButton.Count);
        PlayerLoop.Click(GamePanel.currentButton[3].btnObj);
        PlayerLoop.Run(0.7f);
        Assert.True(p.beQTE);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(10, UIStart.instance.UICamera.depth);
        Assert.True(p.otherButton[0].activeSelf);
        Assert.False(p.btnQte.activeSelf);
        // The sky tap area shows a second later, and 7 s more end the phase, back at depth 2.
        PlayerLoop.Run(1f);
        Assert.True(p.rtSky.gameObject.activeSelf);
        PlayerLoop.Run(7f);
        Assert.False(p.beQTE);
        Assert.False(p.rtSky.gameObject.activeSelf);
        Assert.Equal(2, UIStart.instance.UICamera.depth);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void MonsterHpDrivesBloodBarAndQteBar()
    {
        GamePanel p = Chapter(1);
        // The asserts fit bars of 1000 HP counted upward: 2500 needs three bars, shown as x3, and
        // 1200 needs two, shown as x2, with the top fill 200/1000 = 0.2.
        p.UpdateMonsterHp(true, 2500, 2500, EnemyType.QiJieLa);
        Assert.True(p.goMonstHp.activeSelf);
        Assert.False(p.gObjGameMap.activeSelf);
        Assert.Equal(Lm.EnemyName(EnemyType.QiJieLa), p.textMonsterName.text);
        Assert.Same(p.spMonst[0], p.imgMonst.sprite);
        Assert.Equal("x3", p.mBloodBar.textBarNum.text);
        p.UpdateMonsterHp(true, 1200, 2500, EnemyType.QiJieLa);
        Assert.Equal("x2", p.mBloodBar.textBarNum.text);
        Assert.Equal(0.2f, p.mBloodBar.imgTop.fillAmount, 3);
        QteMonsterBloodBar q = p.GetComponentInChildren<QteMonsterBloodBar>(true);
        // Checks that the QTE bar found among the children belongs to this panel alone and shares
        // its mBloodBar as mbb.
        Assert.Single(p.GetComponentsInChildren<GamePanel>(true));
        Assert.Same(p.mBloodBar, q.mbb);
        // Once active, the QTE bar copies the current state: bar image 2 of spBlood, the monster's
        // head and a fill of 0.2.
        q.gameObject.SetActive(true);
        Assert.Same(q.spBlood[2], q.imgBloodNum[0].overrideSprite);
        Assert.Same(p.spMonst[0], q.imgHead.sprite);
        Assert.Equal(0.2f, q.imgTop.fillAmount, 3);
        // 300 off 1200 leaves 900: one bar left at fill 0.9, and the hit counter shows 1.
        q.GetHurt(300);
        Assert.Same(q.spBlood[1], q.imgBloodNum[0].overrideSprite);
        Assert.Equal(0.9f, q.imgTop.fillAmount, 3);
        Assert.Same(q.spNum[1], q.imgNum[0].overrideSprite);
        Assert.InRange(int.Parse(p.damage.textNum.text), 900, 999);
        // HP 0 hides the monster bar and brings the map back.
        p.UpdateMonsterHp(true, 0, 2500, EnemyType.QiJieLa);
        Assert.False(p.goMonstHp.activeSelf);
        Assert.True(p.gObjGameMap.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void LowHpAlertGoPromptAndBossNameAlarm()
    {
        GamePanel p = Chapter(1);
        CanvasGroup red = p.imgRed.GetComponent<CanvasGroup>();
        Assert.Equal(0f, red.alpha);
        // At 20% HP the red overlay fades in to about 0.6 alpha within 0.3 s; full HP clears it
        // again.
        Player.Instance.curHp = Player.Instance.HP * 0.2f;
        PlayerLoop.Run(0.3f);
        Assert.InRange(red.alpha, 0.5f, 0.7f);
        Player.Instance.curHp = Player.Instance.HP;
        PlayerLoop.Run(1.2f);
        Assert.Equal(0f, red.alpha);
        // gObjGo shows while LevelEnemys is empty and hides as soon as an enemy is listed.
        Assert.True(p.gObjGo.activeSelf);
        Lm.LevelEnemys.Add(new GameObject("enemy"));
        PlayerLoop.Step();
        Assert.False(p.gObjGo.activeSelf);
        // BossAlarm with BossName(1 s, 2 s) puts the camera at depth 20 and shows the name and
        // glow by 0.6 s. The name is gone and the depth back at 2 by 2.7 s, and the alarm itself
        // by 3.1 s.
        p.BossAlarm();
        p.BossName(EnemyType.BeiLiYa, 1f, 2f);
        Assert.Equal(20, UIStart.instance.UICamera.depth);
        PlayerLoop.Run(0.6f);
        Assert.True(p.bossAlarm.activeSelf && p.ginsengOn.activeSelf && p.monsterName[1].activeSelf);
        Assert.Equal(1f, p.imgBackName.fillAmount);
        PlayerLoop.Run(2.1f);
        Assert.False(p.ginsengOn.activeSelf || p.monsterName[1].activeSelf);
        Assert.Equal(2, UIStart.instance.UICamera.depth);
        PlayerLoop.Run(0.4f);
        Assert.False(p.bossAlarm.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    // Rules, branches and error paths.

    [Fact]
    public void GoalTextsForEveryGoalTypeAndWatchRedThenEmpty()
    {
        GamePanel p = Chapter(1);
        Func<EnemyType, string> n = Lm.EnemyName;
        string[] want =
        {
            "消灭10只怪物击败" + n(EnemyType.QiJieLa) + "通关血量不低于30%",
            "击杀5只" + n(EnemyType.ZhuMu) + "击败" + n(EnemyType.GeErZanBoss) + "237秒内通关",
            "击杀3波怪物击败" + n(EnemyType.BeiLiYa) + "复活次数不超过3",
            "守卫飞船击败" + n(EnemyType.BaErTang) + "不复活情况下通关",
            "抵达终点击败" + n(EnemyType.DiSiMeng) + "通关血量不低于34%",
            "连击数达到25击败" + n(EnemyType.GuiLianGuiBoss) + "225秒内通关",
        };
        // selectChapterI indexes the six goal texts; -1 yields an empty goal.
        for (int c = 0; c < want.Length; c++)
        {
            Dm.selectChapterI = c;
            Assert.Equal(want[c], p.GetGoal());
        }
        Dm.selectChapterI = -1;
        Assert.Equal("", p.GetGoal());
        Dm.selectChapterI = 1;
        // 237 - 219.5 leaves 17.5 s, shown as 00:17 in red with the red watch. Past the limit the
        // watch reads 00:00 and hides.
        Lm.curLevelUsedTm = 219.5f;
        PlayerLoop.Step();
        Assert.True(p.gObjWatchRed.activeSelf);
        Assert.Equal(Color.red, p.textWatch.color);
        Assert.Equal("00:17", p.textWatch.text);
        Lm.curLevelUsedTm = 300;
        PlayerLoop.Step();
        Assert.Equal("00:00", p.textWatch.text);
        Assert.False(p.gObjWatch.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void StoryDialogHidesHudAndCrossPadKindSkipsModeChoice()
    {
        // Chapter 4 opens with a dialog, so only 1 s is run. controlKind 2 selects pad 1 and skips
        // the mode-choice panel.
        GamePanel p = Chapter(4, () => Dm.controlKind = 2, 1f);
        PanelDialog d = PanelDialog.self;
        Assert.False(p.AllUI[0].activeSelf);
        Assert.True(d.objDialog.activeSelf);
        Assert.Equal("The gate is open. Stay close.", d.textDialog.text);
        // Canvas3DManager camera 2 is active during the dialog and camera 0 after it.
        Assert.True(Canvas3DManager.Instance.cameras[2].gameObject.activeSelf);
        Assert.True(p.controlPad[1].activeSelf);
        Assert.False(p.controlPad[0].activeSelf);
        d.OnClickNext();
        PlayerLoop.Run(0.1f);
        Assert.Equal("Right behind you.", d.textDialog.text);
        PlayerLoop.Run(3f);
        Assert.False(d.objDialog.activeSelf);
        Assert.True(p.AllUI[0].activeSelf);
        Assert.True(Canvas3DManager.Instance.cameras[0].gameObject.activeSelf);
        Assert.False(Open(EnumUIType.PanelChangeMode));
        // OnClickSwitchPad flips controlKind between 1 and 2, and the shown pad follows.
        p.OnClickSwitchPad();
        Assert.Equal(1, Dm.controlKind);
        Assert.True(p.controlPad[0].activeSelf);
        p.OnClickSwitchPad();
        Assert.Equal(2, Dm.controlKind);
        Assert.True(p.controlPad[1].activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void SkillRefusedWhileComingInAndSkill2UnlockPlaysOnce()
    {
        // With only 0.5 s run the hero is still in ComeIn, so a skill press starts no cooldown.
        GamePanel p = Chapter(1, null, 0.5f);
        p.OnClickSkill(0);
        PlayerLoop.Step();
        Assert.Equal(PlayerStateType.ComeIn, Player.Instance.stateType);
        Assert.Equal(0f, p.imgSkillCD[0].fillAmount);
        Assert.False(p.objSkill[1].activeSelf);

        // Hero level 3 unlocks skill 2, which appears about 2 s in with its ring animation. The
        // ring stops about 1 s later and isPlaySkill20 is stored in PlayerPrefs.
        p = Chapter(1, () => Dm._savePlayers[0].level = 3);
        Assert.False(p.objSkill[1].activeSelf || p.objSkill2Around.activeSelf);
        PlayerLoop.Run(2.1f);
        Assert.True(p.objSkill[1].activeSelf && p.objSkill2Around.activeSelf && p.aniSkill2.enabled);
        PlayerLoop.Run(1.1f);
        Assert.False(p.objSkill2Around.activeSelf || p.aniSkill2.enabled);
        Assert.True(p.objSkill[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("isPlaySkill20"));

        // Booted with fresh false, skill 2 shows at once and the ring does not play again.
        p = Chapter(1, null, 2f, false);
        Assert.True(p.objSkill[1].activeSelf);
        PlayerLoop.Run(3f);
        Assert.False(p.objSkill2Around.activeSelf);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void Chapter0LendsPet0ForSkillAndFirstSwitchWithoutOwnedPet()
    {
        // No pet is owned, so the pet skill button stays hidden and the first switch does nothing
        // until the PetSkill and ChangePet tutorials run.
        GamePanel p = Chapter(0, () => Dm.savePassChapterI = 0);
        Assert.False(p.btnSkill3.gameObject.activeSelf);
        p.OnClickSwitchRole();
        Assert.Equal(1f, Time.timeScale);
        p.SetTeach(TriggerTeachEnum.PetSkill);
        Assert.True(p.btnSkill3.gameObject.activeSelf);
        Assert.True(Open(EnumUIType.PanelTutorial));
        Assert.Equal(0, Dm.curPetI);
        // Using the pet skill in its tutorial lends pet 0 at level 10 and spawns Pet.Instance.
        p.OnClickSkill(2);
        Assert.False(Open(EnumUIType.PanelTutorial));
        Assert.Equal(10, (int)Dm._savePets[0].petLevel);
        Assert.NotNull(global::Pet.Instance);
        Assert.Equal(PlayerStateType.Skill, Player.Instance.stateType);
        PlayerLoop.Run(13f);
        // A press 13 s later ends the skill at once and leaves no cooldown fill.
        p.OnClickSkill(2);
        Assert.Equal(PlayerStateType.Idle, Player.Instance.stateType);
        Assert.Equal(0f, p.imgSkillCD[2].fillAmount);

        p.OnClickSwitchRole();
        PlayerLoop.Run(2f);
        Assert.False(Lm.CurIsUsePet);
        p.SetTeach(TriggerTeachEnum.ChangePet);
        Assert.True(Open(EnumUIType.PanelTutorial));
        // During the ChangePet tutorial the switch works with no countdown and a full times fill,
        // and the pet is still out after 30 s.
        p.OnClickSwitchRole();
        PlayerLoop.Run(2f);
        Assert.True(Lm.CurIsUsePet);
        Assert.False(Open(EnumUIType.PanelTutorial));
        Assert.False(p.textCountDown.gameObject.activeSelf);
        Assert.Equal(1f, p.imgPetTimes[0].fillAmount);
        PlayerLoop.Run(30f);
        Assert.True(Lm.CurIsUsePet);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void SwitchCountsFollowPetLevelAndUsedUpOrDeadPetRefuses()
    {
        // Level 12 gives three switches (spChangeTimes 2). One use leaves 2/3 of the fill, and the
        // timer starts from 25 s.
        GamePanel p = Chapter(1, () => Pet(1, 12));
        Assert.Same(p.spChangeTimes[2], p.imgChangeTimes[0].sprite);
        p.OnClickSwitchRole();
        PlayerLoop.Run(1.6f);
        Assert.Equal(2f / 3, p.imgPetTimes[0].fillAmount, 3);
        Assert.StartsWith("00:24.", p.textCountDown.text);

        // Level 3 gives a single switch; once it is used, further presses neither switch nor start
        // the call effect.
        p = Chapter(1, () => Pet(1, 3));
        Assert.Same(p.spChangeTimes[0], p.imgChangeTimes[0].sprite);
        p.OnClickSwitchRole();
        PlayerLoop.Run(1.6f);
        Assert.Equal(0f, p.imgPetTimes[0].fillAmount);
        p.OnClickSwitchRole();
        Assert.False(Lm.CurIsUsePet);
        PlayerLoop.Step();
        p.OnClickSwitchRole();
        Assert.False(p.effectCallPet.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // isPetDead greys both pet buttons.
        Lm.isPetDead = true;
        PlayerLoop.Step();
        Assert.Equal(Color.gray, p.btnBigPet.GetComponent<Image>().color);
        Assert.Equal(Color.gray, p.btnSmallPet.GetComponent<Image>().color);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void PauseRefusedDuringSkillBackKeyAndBackgroundPause()
    {
        GamePanel p = Chapter(1);
        // Pause is refused while the skill plays; 1.1 s later Escape opens it.
        p.OnClickSkill(0);
        p.OnClickPause();
        Assert.False(p.tfPause.gameObject.activeSelf);
        PlayerLoop.Run(1.1f);
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
        Assert.True(p.tfPause.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // An application pause while already paused must not register another back action.
        int backs = Singleton<UIManager>.mInstance.PanelAction.Count;
        PlayerLoop.SendApplicationPause(true);
        Assert.Equal(backs, Singleton<UIManager>.mInstance.PanelAction.Count);
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
        Assert.False(p.tfPause.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Unpaused, an application pause opens the pause panel and freezes time.
        PlayerLoop.SendApplicationPause(true);
        Assert.True(p.tfPause.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void FreeReviveTeachesUpgradeThenPaidRevivesRiseAndShortfallNeedsPayment()
    {
        // Default data gives a free first revive, with a tutorial pointing to the upgrade button.
        GamePanel p = Chapter(1);
        Die(p);
        Assert.Equal("本次复活免费", p.textRevive.text);
        Assert.True(Open(EnumUIType.PanelTutorial));
        Assert.True(p.objDeadUpgrade.activeSelf);
        p.OnClickUpgrade();
        Assert.True(Open(EnumUIType.PanelAotemanUpdate2));
        Assert.False(Open(EnumUIType.PanelTutorial));
        Assert.Equal(0f, Time.timeScale);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelAotemanUpdate2);
        TimeScale.SetPause(false);
        p.OnClickRevive();
        Assert.False(p.tfRevive.gameObject.activeSelf);
        Assert.True(p.AllUI[0].activeSelf);
        Assert.Equal(Player.Instance.HP, Player.Instance.curHp);
        // The free revive clears isNoDead in PlayerPrefs and takes no diamonds.
        Assert.Equal(0, PlayerPrefs.GetInt("isNoDead"));
        Assert.Equal(0, Diamonds);

        // 350 diamonds pay for the next revives at 100 and 200, leaving 50, short of the following
        // 300, so that one opens the purchase pop-up instead.
        Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 350);
        foreach (int price in new[] { 100, 200 })
        {
            PlayerLoop.Run(2.5f);
            Die(p);
            Assert.Equal(price + "钻石复活", p.textRevive.text);
            int before = Diamonds;
            p.OnClickRevive();
            Assert.Equal(before - price, Diamonds);
            Assert.False(p.tfRevive.gameObject.activeSelf);
        }
        PlayerLoop.Run(2.5f);
        Die(p);
        Assert.Equal("300钻石复活", p.textRevive.text);
        p.OnClickRevive();
        Assert.True(p.tfRevive.gameObject.activeSelf);
        PanelTanChu buy = Boot.Panel(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>();
        PlayerLoop.Step();
        // OnClickBuy closes the pop-up without changing the diamonds, so the revive panel stays up
        // and HP remains 0.
        buy.OnClickBuy();
        Assert.False(Open(EnumUIType.PanelTanChu));
        Assert.True(p.tfRevive.gameObject.activeSelf);
        Assert.Equal(0f, Player.Instance.curHp);
        Assert.Equal(50, Diamonds);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void VideoReviveOncePerChapterAndPerDay()
    {
        // ReviveVideoShowCntConfig 3 caps video revives per day; a chapter allows only one.
        GamePanel p = Chapter(3, () => { Dm.isNoDead = false; Dm.ReviveVideoShowCntConfig = 3; });
        Die(p);
        p.ReviveVideo();
        Assert.False(p.tfRevive.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Player.Instance.HP, Player.Instance.curHp);
        Assert.Equal(0, PlayerPrefs.GetInt("chapter3ReviveVideo"));
        Assert.Equal(1, PlayerPrefs.GetInt("curReviveVideoCnt"));
        PlayerLoop.Run(2.5f);
        Die(p);
        // A second video revive in the chapter is refused with the chapter message. With the
        // chapter count at 1 and the daily count at its cap of 3, the daily message is shown.
        p.ReviveVideo();
        Assert.True(p.tfRevive.gameObject.activeSelf);
        Assert.Equal("本关次数已用完", Dm.panelShowTips.textTips.text);
        Dm.chapterReviveVideoCnt[3] = 1;
        Dm.curReviveVideoCnt = 3;
        p.ReviveVideo();
        Assert.True(p.tfRevive.gameObject.activeSelf);
        Assert.Equal("今日次数已用完", Dm.panelShowTips.textTips.text);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void QteTutorialTwoButtonsTapTiersHintAndFailure()
    {
        GamePanel p = Chapter(1);
        p.SetQte(true);
        // Without savePassChapterI set, the QTE shows two buttons and a tutorial that waits, so 3
        // more seconds change nothing.
        PlayerLoop.Run(1f);
        Assert.Equal(2, GamePanel.currentButton.Count);
        Assert.True(Open(EnumUIType.PanelTutorial));
        PlayerLoop.Run(3f);
        Assert.Equal(2, GamePanel.currentButton.Count);
        // The tutorial stays through both buttons and into the tap phase, closing only after 7
        // taps.
        PlayerLoop.Click(GamePanel.currentButton[0].btnObj);
        Assert.True(Open(EnumUIType.PanelTutorial));
        PlayerLoop.Click(GamePanel.currentButton[1].btnObj);
        PlayerLoop.Run(1.7f);
        Assert.True(p.beQTE);
        Assert.True(Open(EnumUIType.PanelTutorial));
        // Animator speed follows the taps of the last second: 7 taps give about 2, 2 taps about 1
        // and 12 taps about 2.5.
        Tap(p, 7);
        Assert.False(Open(EnumUIType.PanelTutorial));
        PlayerLoop.Run(1f);
        Assert.InRange(Player.Instance.myAnimator.speed, 1.95f, 2f);
        Tap(p, 2);
        PlayerLoop.Run(1f);
        Assert.InRange(Player.Instance.myAnimator.speed, 0.95f, 1f);
        Tap(p, 12);
        PlayerLoop.Run(1f);
        Assert.InRange(Player.Instance.myAnimator.speed, 2.45f, 2.5f);
        Assert.False(p.qteClickTip.gameObject.activeSelf);
        // After 2 s without taps a click tip shows, and one tap hides it.
        PlayerLoop.Run(2f);
        Assert.True(p.qteClickTip.gameObject.activeSelf);
        Tap(p, 1);
        PlayerLoop.Step();
        Assert.False(p.qteClickTip.gameObject.activeSelf);

        PlayerLoop.Run(3f);
        Assert.False(p.beQTE);
        // The second QTE is left untouched and fails by 2.1 s, showing qteFalseRect and restoring
        // the normal buttons and time; a second later the button list is empty.
        p.SetQte(true);
        PlayerLoop.Run(2.1f);
        Assert.True(p.qteFalseRect.gameObject.activeSelf);
        Assert.False(p.btnQte.activeSelf || p.qteTips.activeSelf);
        Assert.True(p.otherButton[0].activeSelf);
        Assert.Equal(1f, Time.timeScale);
        PlayerLoop.Run(1f);
        Assert.Empty(GamePanel.currentButton);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void QteBarColoursCycleHealsTrailsAndCountsHits()
    {
        GamePanel p = Chapter(1);
        // 5500 HP makes six bars, with the colours of the top and underlying bars taken from
        // p.color; after a bar is lost, the top takes the colour the bar beneath had.
        p.UpdateMonsterHp(true, 5500, 5500, EnemyType.GeErZanBoss);
        QteMonsterBloodBar q = p.GetComponentInChildren<QteMonsterBloodBar>(true);
        q.gameObject.SetActive(true);
        Assert.Same(q.spBlood[6], q.imgBloodNum[0].overrideSprite);
        Assert.Same(p.spMonst[1], q.imgHead.sprite);
        Assert.Equal(p.color[2], q.imgTop.color);
        Assert.Equal(p.color[1], q.imgButtom.color);
        // 600 off 5500 leaves 4900: fifth bar, fill 0.9. The middle trail starts near full and
        // drains to about 0.96 in a second.
        q.GetHurt(600);
        Assert.Same(q.spBlood[5], q.imgBloodNum[0].overrideSprite);
        Assert.Equal(p.color[1], q.imgTop.color);
        Assert.Equal(p.color[4], q.imgButtom.color);
        Assert.Equal(0.9f, q.imgTop.fillAmount, 3);
        Assert.InRange(q.imgMiddle.fillAmount, 0.99f, 1f);
        Assert.InRange(int.Parse(p.damage.textNum.text), 1100, 1199);
        PlayerLoop.Run(1f);
        Assert.InRange(q.imgMiddle.fillAmount, 0.95f, 0.97f);
        // Healing 300 gives 5200, back on the sixth bar, which holds only the 500 above 5000, so
        // the fill rises from near 0 to 200/500 = 0.4 over about 2 s.
        q.GetHurt(-300);
        Assert.Same(q.spBlood[6], q.imgBloodNum[0].overrideSprite);
        Assert.InRange(q.imgTop.fillAmount, 0f, 0.01f);
        PlayerLoop.Run(2.1f);
        Assert.Equal(0.4f, q.imgTop.fillAmount, 3);
        Assert.True(q.imgNum[0].gameObject.activeSelf);
        Assert.False(q.imgNum[1].gameObject.activeSelf);
        // Together with the first hit these eleven make 12, shown as the digits 1 and 2; the heal
        // is not counted.
        for (int i = 0; i < 11; i++) q.GetHurt(1);
        Assert.InRange(int.Parse(p.damage.textNum.text), 110, 209);
        Assert.Same(q.spNum[1], q.imgNum[0].overrideSprite);
        Assert.Same(q.spNum[2], q.imgNum[1].overrideSprite);
        Assert.False(q.imgNum[2].gameObject.activeSelf);
        // 5189 down to 5000 leaves bar 5 exactly full.
        q.GetHurt(189);
        Assert.Equal(1f, q.imgTop.fillAmount);
        Assert.Equal(1f, q.imgMiddle.fillAmount);
        // A hit during a heal's rise is not undone by it.
        q.GetHurt(-500);
        q.GetHurt(400);
        PlayerLoop.Run(1f);
        Assert.Equal(0.2f, q.imgTop.fillAmount, 3);
        // Down to the last bar and healed above it, the next bar shows underneath again.
        q.GetHurt(4500);
        Assert.False(q.imgButtom.gameObject.activeSelf);
        q.GetHurt(-1000);
        Assert.True(q.imgButtom.gameObject.activeSelf);
        q.GetHurt(-400);
        PlayerLoop.Run(2.1f);
        Assert.Equal(1f, q.imgTop.fillAmount);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void EnergyBuffWinStruggleOrganPetTimeTipAndUpgrade()
    {
        GamePanel p = Chapter(1, () => Pet(1, 7));
        // Two energy checks pass at the start and leave the bar at 0.4. It holds for a second,
        // then refills to about 0.82 while hidden, after which two checks pass and a third fails.
        Assert.True(p.isEnergyEnough() && p.isEnergyEnough());
        Assert.Equal(0.4f, p.imgEnergyBar.fillAmount, 3);
        Assert.True(p.gObjEnergyBar.activeSelf);
        PlayerLoop.Run(1f);
        Assert.Equal(0.4f, p.imgEnergyBar.fillAmount, 3);
        PlayerLoop.Run(1.1f);
        Assert.False(p.gObjEnergyBar.activeSelf);
        Assert.InRange(p.imgEnergyBar.fillAmount, 0.8f, 0.83f);
        Assert.True(p.isEnergyEnough() && p.isEnergyEnough());
        Assert.False(p.isEnergyEnough());
        PlayerLoop.Run(1f);
        Assert.InRange(p.imgEnergyBar.fillAmount, 0.39f, 0.43f);

        // Buff images stay until a mouse press and are cleared within two frames of it.
        p.OnClickBuff(0);
        p.OnClickBuff(2);
        PlayerLoop.Step();
        Assert.True(p.imgBuff[0].gameObject.activeSelf && p.imgBuff[2].gameObject.activeSelf);
        PlayerLoop.PressKey(KeyCode.Mouse0);
        PlayerLoop.Run(2f / 60);
        Assert.False(p.imgBuff[0].gameObject.activeSelf || p.imgBuff[2].gameObject.activeSelf);

        // Win tips, the struggle tip and the win effect hide the HUD; switched off, they are gone
        // and the HUD is back after about 2 s.
        p.WinTips();
        p.SetStruggleTip(true);
        p.UpdateStruggle(0.4f);
        p.SetShowWinEffect(true);
        Assert.True(p.objWinTips.activeSelf && p.objStruggleTip.activeSelf && p.winEffectRect.gameObject.activeSelf);
        Assert.Equal(0.4f, p.imgStruggleRate.fillAmount);
        Assert.False(p.AllUI[0].activeSelf);
        p.SetShowWinEffect(false);
        p.SetStruggleTip(false);
        PlayerLoop.Run(2.1f);
        Assert.False(p.objWinTips.activeSelf || p.objStruggleTip.activeSelf || p.winEffectRect.gameObject.activeSelf);
        Assert.True(p.AllUI[0].activeSelf);

        bool pressed = false;
        // SetOrganActive shows its button after a second and freezes time; pressing it runs the
        // callback and resumes time.
        p.SetOrganActive(() => pressed = true);
        PlayerLoop.Run(1f);
        Assert.True(p.OrganRect.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        p.OrganButtonClick();
        Assert.True(pressed);
        Assert.False(p.OrganRect.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // SetPetTime shows the pet-time tip only while the pet is out, and the tip closes after
        // about 3 s.
        p.SetPetTime();
        Assert.False(Open(EnumUIType.PanelTutorial));
        p.OnClickSwitchRole();
        PlayerLoop.Run(1.6f);
        p.SetPetTime();
        Assert.True(Boot.Panel(EnumUIType.PanelTutorial).GetComponent<PanelTutorial>().objTip.activeSelf);
        PlayerLoop.Run(3.1f);
        Assert.False(Open(EnumUIType.PanelTutorial));

        // Upgrade opens the hero upgrade panel with time frozen.
        p.OnClickUpgrade();
        Assert.True(Open(EnumUIType.PanelAotemanUpdate2));
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(PlayerLoop.errors);
    }
}
