/*
 * Runs the in-battle heads-up display for one chapter run: each frame Update ticks skill
 * cooldowns, the pet stay timer, the QTE phases, the low-health flash, the energy bar, tutorials
 * and the time-limit watch, and copies hero, pet and monster state into images and texts. Button
 * handlers pass player input on to Player, SceneManager and DataManager. Switching between hero
 * and pet goes through SetChangePlayer, a paused summon delay, SetChangePlayerMiddle and then
 * SetChangePlayerTail. A QTE has two phases: SetQte(true) pauses time and spawns timed buttons
 * through ChangeButton, then the parameterless SetQte starts a tapping phase in which screen taps
 * feed clickNum into CheckQteAttack. Death, the revive paths and the pause and exit menus share
 * the isRevive flag, TimeScale pausing and the UIManager PanelAction back-action stack, so every
 * handler that pushes onto that stack has a matching one that pops it.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

public class GamePanel : MonoBehaviour
{
    public Image imgPortrait;
    public Image imgMonsterPortrait;
    public Text textHeroName;
    public Text textMonsterName;
    public Image imgHp;
    public GameObject goMonstHp;
    public Image imgMonst;
    public Sprite[] spMonst;
    public GameObject gObjKO;
    public Sprite[] spAoteman;
    public Sprite[] spPet;
    public Image[] imgHeadAtm;
    public Image[] imgHeadPet;
    /// <summary>
    /// True when a current pet exists and is owned, as decided in Start; SetPetSkillTeach forces it
    /// to true during the pet tutorial. It gates SetChangePlayer, the pet head sprite and the third
    /// skill button.
    /// </summary>
    private bool isHasPet;

    public Text textKO;
    public Image imgKO;
    public GameObject[] effectBtnKO;
    public GameObject btnQte;
    /// <summary>
    /// Copied into curQteStayTime when the button phase of a QTE begins in SetQte(true).
    /// </summary>
    public float qteStayTime = 3;
    public Transform tfPause;
    public Transform tfExit;
    public Transform tfRevive;
    public GameObject[] AllUI;
    public Image[] countDown;
    public RectTransform qteFalseRect;
    private GameObject MyHPTF;
    /// <summary>
    /// Last monster HP that UpdateMonsterHp saw; the gap between this and the next reported HP is
    /// the damage sent to the blood bar.
    /// </summary>
    private float monsterCurHp = 0;
    private float monsterMaxHp = 0;

    /// <summary>
    /// True while the hero is alive or has been revived, false from ChargingBeforeDead until a
    /// revive path sets it again. ReviveCountDown and RedAlert2 loop on it, and RedAlert stops once
    /// it is false.
    /// </summary>
    private bool isRevive = false;

    /// <summary>
    /// True only during the tapping phase, from the parameterless SetQte until SetQTEEnd;
    /// OnClickSky counts taps and CheckQteAttack adjusts animation speed only while it is set.
    /// </summary>
    public bool beQTE = false;
    /// <summary>
    /// Length of the tapping phase in scaled seconds; UpdateQTERun ends the phase once curQTETm
    /// reaches it.
    /// </summary>
    public float QTETime;
    private float curQTETm = 0;

    private float curQteStayTime = 0;
    public GameObject[] otherButton;

    public RectTransform tfQteArea;

    public GameObject combo;
    public Sprite[] comboSpite;
    public Image[] imgComboNum;

    public GameObject normalAlarm;
    public Text textNormalAlarm;
    public GameObject bossAlarm;

    /// <summary>
    /// Remaining cooldown seconds for each hero skill slot, with a separate array for pet slots so
    /// each side keeps its own timers across a switch. The loops use slots 0 to 2; RefreshSkillCd
    /// clears every hero slot.
    /// </summary>
    private float[] skillCD = new float[4];
    private float[] skillPetCD = new float[4];
    public Text[] textSkillCD;
    public Sprite[] spNum;

    public Button btnBigAoteman;
    public Button btnBigPet;
    public Button btnSmallAoteman;
    public Button btnSmallPet;
    public int switchCD;

    public GameObject[] objSkill;
    public Image[] imgSkill;
    public Image[] imgSkillCD;

    public Image imgRed;
    /// <summary>
    /// Health percentage below which the red screen flash starts; UpdateRedAlert clamps it to
    /// 0..100 every frame.
    /// </summary>
    public int redPercent;
    /// <summary>
    /// Alpha change per second used by the low-health flash in RedAlert.
    /// </summary>
    public int flashSpeed;
    private bool isOpenAlert = false;

    public GameObject[] controlPad;

    public GameObject qteTips;

    public RectTransform qteClickTip;

    public Animator aniSkill2;
    public GameObject objSkill2Around;
    /// <summary>
    /// Set in Start only when the chapter has a TimeLimit goal; totalTime then holds that goal's
    /// limit in seconds.
    /// </summary>
    bool hasWatch;
    public GameObject gObjWatch;
    public GameObject gObjWatchRed;
    public Text textWatch;
    float totalTime;
    /// <summary>
    /// Makes the delayed reveal of the second skill button get scheduled just once for this panel.
    /// </summary>
    bool hasSetSkill2True = false;
    public GameObject[] effectKO;
    public float koWordDelayTime;

    public GameObject objUnLockPetTips;

    public Image[] imgBuff;
    bool isInClickBuff = false;
    public RectTransform rtSky;
    public GameObject[] effectClick;
    public Damage damage;

    /// <summary>
    /// Multiplier for the diamond revive price reviveTime * 100. Each paid or video revive raises
    /// it by one up to 3, so successive prices are 100, 200, 300, 300.
    /// </summary>
    int reviveTime = 1;
    #region 宠物相关的比较重要的数据
    //宠物相关的比较重要的数据
    private int changeTimes = 0;
    /// <summary>
    /// changeTimes is the number of pet summons left in this run and changeTotalTimes the maximum;
    /// InitChangePet sets both from the pet level tiers in changeLevel.
    /// </summary>
    private int changeTotalTimes = 0;
    /// <summary>
    /// Two ascending pet level thresholds: reaching changeLevel[0] gives 2 summons and reaching
    /// changeLevel[1] gives 3, otherwise 1.
    /// </summary>
    public int[] changeLevel;
    public Image[] imgChangeTimes;
    public Sprite[] spChangeTimes;
    public Image[] imgChangeTotalTimes;
    public Sprite[] spChangeTotalTimes;
    /// <summary>
    /// Seconds one pet summon lasts, picked from petLevelStarTime; petCurStayTime counts it down
    /// while the pet is on the field.
    /// </summary>
    private float petStayTime = 0;
    /// <summary>
    /// Level and duration pairs; the entry with the highest level not above the pet's level decides
    /// petStayTime.
    /// </summary>
    public IntFloat[] petLevelStarTime;
    private float petCurStayTime = 0;
    public Image[] imgPetTimes;
    public Button btnSkill3;
    public GameObject effectCallPet;
    public RawImage gObjPetCard;
    public Texture[] gObjPetCardTexture;
    public Renderer nowRenderer;
    /// <summary>
    /// How long the summon effect plays, with the game paused, before SetChangePlayerMiddle
    /// performs the swap.
    /// </summary>
    public float switchingTime;
    public GameObject xuetiao;
    public GameObject timeBar;
    public Image imgPetTime;
    public Transform tfPetTimeEffect;
    public Text textCountDown;
    #endregion

    private bool isClickExit;
    public Text textRevive;

    [NonSerialized]
    public bool isCanSetDeadTeach = false;
    public GameObject objDeadUpgrade;
    public Color[] color;

    public MonsterBloodBar mBloodBar;

    public GameObject gObjGameMap;

    float beforeUnscaleTime = 0f;

    public GameObject gObjEnergyBar;
    public Image imgEnergyBar;
    /// <summary>
    /// Seconds the energy bar stays on screen after isEnergyEnough; it is set to 2 and the fade-out
    /// starts when it drops through 0.5.
    /// </summary>
    float energyBarTime = 0;
    /// <summary>
    /// Refill per second as a fraction of the bar's fill; consumePersent is the fraction one use
    /// spends.
    /// </summary>
    public float addBarPersent;
    public float consumePersent;
    /// <summary>
    /// Set when a spend succeeded. While the bar is still visible after that, refill goes into
    /// energyUncountTime instead of the bar and is added back when the bar hides.
    /// </summary>
    bool energyReturn = false;
    float energyUncountTime = 0;

    float intervalQTETime;
    float curIntervalQTETm = 0;
    float delayQTETime;

    [Serializable]
    public class ShouGan
    {
        public int clickNum;
        public float addSpeed;
    }
    /// <summary>
    /// Taps counted in the current one-second window of the tapping phase; lastClickTm marks when
    /// that window started.
    /// </summary>
    int clickNum = 0;
    float lastClickTm = 0;
    public ShouGan[] shouGans;
    /// <summary>
    /// Animation speed drained per second during the tapping phase, against which taps push back.
    /// </summary>
    public float reduce;
    /// <summary>
    /// Delay after the tapping phase starts before the sky tap area and the first-QTE tutorial
    /// appear.
    /// </summary>
    public float QTEDelayCountTime;
    public GameObject gObjSpeedLine;
    /// <summary>
    /// Schedule of the timed QTE buttons; StartTime and ContinueTime are unscaled seconds counted
    /// from the start of ChangeButton.
    /// </summary>
    public QTEButtonTime[] qteButtonTime;

    /// <summary>
    /// Static list of the QTE buttons spawned so far, shared by every instance; ChangeButton
    /// creates a new one and RemoveQteBtns destroys their objects and empties it.
    /// </summary>
    public static List<CurrentButton> currentButton;

    /// <summary>
    /// Set by QTEFail so the running ChangeButton loop stops spawning; SetQte(true) clears it.
    /// </summary>
    bool isQteFail = false;
    [NonSerialized]
    public float lastClickScreenTm = 0;

    List<GameObject> gObjHideList;
    public GameObject gObjGo;
    /// <summary>
    /// Seconds counted with no enemies on the field; NoEnemy shows the go marker at 3.
    /// </summary>
    float noEnemyTime = 0;
    public GameObject ginsengOn;
    public Image imgBackName;
    public GameObject[] monsterName;

    public GameObject objWinTips;

    public GameObject objStruggleTip;
    public Image imgStruggleRate;

    public Transform winEffectRect;

    /// <summary>
    /// Callback stored by SetOrganActive and run by OrganButtonClick.
    /// </summary>
    Action activeOrgan;
    public RectTransform OrganRect;

    /// <summary>
    /// Set the first time enemies appear and the attack tutorial is started or deferred; CheckEndCG
    /// also requires it.
    /// </summary>
    bool isInAttack = false;

    /// <summary>
    /// One-shot flag set by SetChangePetTeach so that the next summon does not spend a charge.
    /// </summary>
    bool isNoConsumeSwitchTime = false;

    /// <summary>
    /// Whether the first tutorial switch in OnClickSwitchRole has already happened.
    /// </summary>
    bool isTeachChangePet = false;

    /// <summary>
    /// Deferred tutorial triggers: each is set when a tutorial should start while the hero cannot
    /// be interrupted, and Update retries it each frame until isCanBeInterrupt returns true.
    /// </summary>
    bool isCheckAttack = false;
    bool isCheckSkill0 = false;
    bool isCheckPetSkill = false;
    bool isCheckChangePet = false;
    public TeachStep tutorialForward;
    public TeachStep tutorialCorss;
    public TeachStep tutorialAttack;
    public TeachStep tutorialSkill0;
    public TeachStep tutorialClimbForward;
    public TeachStep tutorialClimbCorss;
    public TeachStep tutorialPetSkill;
    public TeachStep tutorialChangePet;
    public TeachStep tutorialReviveUpgrade;
    public TeachStep tutorialFreeRevive;
    public TeachStep tutorialQteBtn0;
    public TeachStep tutorialQteBtn1;
    public TeachStep tutorialDogBite;
    public TeachStep tutorialGijielaSwallow;
    public TeachStep tutorialPetTime;
    public TeachStep turorialQteAttack;
    public TipInfo tipInfoFatal;
    public TipInfo tipInfoOrgan;

    /// <summary>
    /// While isInShiYong is true, shiyongIndex replaces curPlayerI for KO effects and
    /// UpdateDisplay; isShiYongBaLaiLu makes pet stays unlimited and hides their countdown.
    /// </summary>
    bool isShiYongBaLaiLu = false;
    bool isInShiYong = false;
    int shiyongIndex = 0;

    public GameObject btnPause;

    private void Start()
    {
        hasWatch = false;
        gObjWatch.SetActive(false);

        // Only a non-negative chapter index has level goals; the watch shows when any TimeLimit
        // goal exists and totalTime takes the first such goal's limit.
        if (DataManager.Instance.selectChapterI >= 0)
        {
            if (LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals.
            Where(q => q.chapterGoalType == ChapterGoalType.TimeLimit).
            Select(q => q.limitTm).
            Count() > 0)
            {
                hasWatch = true;
                gObjWatch.SetActive(true);
                gObjWatchRed.SetActive(false);
                totalTime = LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals.
                Where(q => q.chapterGoalType == ChapterGoalType.TimeLimit).
                Select(q => q.limitTm).FirstOrDefault();
            }
        }

        // A negative chapter index hides the pause button.
        if(DataManager.Instance.selectChapterI < 0)
        {
            GetComponent<BtnControlGame>().btnPause.gameObject.SetActive(false);
        }

        //隐藏
        bool result = StoryDialogMgr.self.beShowDialog(DataManager.Instance.selectChapterI, DialogPath.Path_ChapterStart) != null;
        // result is true when a chapter-start story dialog exists: the HUD stays hidden and the
        // dialog plays through camera 2. Without one, a controlKind of 0 is moved to 1 and the
        // control-mode panel opens, which happens only once because of that change.
        HideAllUI(result);
        if (!result)
        {
            if(DataManager.Instance.controlKind == 0)
            {
                DataManager.Instance.controlKind = 1;
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelChangeMode);
            }
        }
        else
        {
            Canvas3DManager.Instance.ChangeCamera(2);
            PanelDialog.self.Init(DataManager.Instance.selectChapterI, DialogPath.Path_ChapterStart);
        }

        goMonstHp.SetActive(false);

        // Starts as alive so the alert and countdown coroutines treat the hero as living.
        isRevive = true;
        tfPause.gameObject.SetActive(false);
        tfExit.gameObject.SetActive(false);

        UpdatePoint();
        SoundManager.self.PlayBgAudioClip();
        normalAlarm.SetActive(false);
        bossAlarm.SetActive(false);
        StartCoroutine(MoveNormalAlarm());
        isOpenAlert = false;
        // Control kinds 0 and 1 use the first pad, kind 2 the joystick pad; OnClickSwitchPad
        // toggles between them the same way.
        if (DataManager.Instance.controlKind == 0 || DataManager.Instance.controlKind == 1)
        {
            controlPad[0].SetActive(true);
            controlPad[1].SetActive(false);
        }
        else if (DataManager.Instance.controlKind == 2)
        {
            controlPad[0].SetActive(false);
            controlPad[1].SetActive(true);
        }

        // A negative curPetI or a pet not owned leaves the run without a pet.
        isHasPet = true;
        if(DataManager.Instance.curPetI < 0 || !DataManager.Instance._savePets[DataManager.Instance.curPetI].isHave)
        {
            isHasPet = false;
        }

        // Per-run counters and tutorial flags are reset here, so every new battle starts with them
        // fresh.
        DataManager.Instance.curReviveNum = 0;
        DataManager.Instance.gameStartTm = Time.time;
        DataManager.Instance.coinsGetInGame = 0;

        DataManager.Instance.isFirstHurt = true;
        DataManager.Instance.isFirstQte = true;
        DataManager.Instance.isFirstPetSkill = true;
        DataManager.Instance.isFirstChangePet = false;
        noEnemyTime = 0;
        isCanSetDeadTeach = false;

        isCheckPetSkill = false;
        isCheckChangePet = false;
        isCheckAttack = false;
        isCheckSkill0 = false;

        UpdateDisplay();

        // The second skill button stays hidden until its unlock animation has played once for this
        // hero.
        if (!DataManager.Instance.isPlaySkill2[DataManager.Instance.curPlayerI])
        {
            objSkill[1].SetActive(false);
        }

        DataManager.Instance.hadPassChapter = false;
    }

    private void SetPetHead()
    {
        // Slot 4 of spPet is the head shown when there is no pet.
        if (isHasPet)
        {
            imgHeadPet[0].sprite = spPet[DataManager.Instance.curPetI];
            imgHeadPet[1].sprite = spPet[DataManager.Instance.curPetI];
        }
        else
        {
            imgHeadPet[0].sprite = spPet[4];
            imgHeadPet[1].sprite = spPet[4];
        }
    }

    void OnEnable()
    {
        // Recomputes summon charges and pet stay time each time the panel is shown.
        InitChangePet();

        // The pause action is pushed when enabled and OnDisable pops the last entry, which assumes
        // nothing pushed after it is still on the stack.
        Singleton<UIManager>.mInstance.PanelAction.Add(() =>
        {
            OnClickPause();
        });
    }

    void OnDisable()
    {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
        {
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
        }

        // Depth 2 is the normal UI camera depth; QTE, boss intro and KO raise it to 10 or 20 and
        // each of their ends sets it back to 2.
        UIStart.instance.UICamera.depth = 2;
    }

    IEnumerator MoveNormalAlarm()
    {
        // Repeats forever: every 2.6 seconds the goal banner is refreshed from GetGoal, pushed 30
        // units left and slid back over 0.5 seconds with DOTween, then hidden after 2.5 seconds.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            normalAlarm.SetActive(false);

            normalAlarm.SetActive(true);
            textNormalAlarm.text = GetGoal();
            normalAlarm.transform.position += new Vector3(-30f, 0, 0);
            normalAlarm.transform.DOMove(normalAlarm.transform.position + new Vector3(30f, 0, 0), 0.5f);

            yield return new WaitForSeconds(2.5f);

            normalAlarm.SetActive(false);
        }
    }

    void Update()
    {
        // Reveal of the second skill for a hero of level 3 or more who has not yet seen it. The
        // first qualifying frame hides the button and schedules the reveal 2.5 seconds later; once
        // the animator's state reaches normalizedTime 1 the flag is saved and the reveal effects
        // are turned off.
        if (Singleton<Version>.mInstance.hadFinishComeIn && !isInShiYong && !LevelManger.Instance.CurIsUsePet && !DataManager.Instance.isPlaySkill2[DataManager.Instance.curPlayerI] &&DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level >= 3)
        {
            if (aniSkill2.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                aniSkill2.enabled = false;
                DataManager.Instance.isPlaySkill2[DataManager.Instance.curPlayerI] = true;
                DataManager.Instance.SetSaveData();
                objSkill2Around.SetActive(false);
            }
            else if (!hasSetSkill2True)
            {
                objSkill[1].SetActive(false);
                Tool.SetCoroutine(this, () =>
                {
                    objSkill2Around.SetActive(true);
                    aniSkill2.enabled = true;
                    objSkill[1].SetActive(true);
                }, 2.5f);
                hasSetSkill2True = true;
            }
        }

		// Order each frame: cooldowns, pet timer and labels, then the QTE checks, before the
		// alerts, energy bar and tutorials that read the state they set.
		ReduceCD();
        UpdatePoint();
        CheckQtePre();
        CheckQteAttack();
        UpdateQTERun();

        // Once the pet has died both pet switch buttons are tinted gray.
        if (LevelManger.Instance.isPetDead)
        {
            btnBigPet.GetComponent<Image>().color = Color.gray;
            btnSmallPet.GetComponent<Image>().color = Color.gray;
        }

        #region 技能按钮cd
        // Cooldown overlay fill is remaining over total, so an 8-second skill with 2 seconds left
        // shows 0.25; a skill with 0 cooldown shows 0. In pet form slot 2 is skipped because the
        // pet has no third button.
        for (int i = 0; i < 3; i++)
        {
            if (!LevelManger.Instance.CurIsUsePet)
            {
                if (Player.Instance.skills[i] != null)
                {
                    imgSkillCD[i].fillAmount = Player.Instance.skills[i].MidSkill.skillCd != 0 ? skillCD[i] / Player.Instance.skills[i].MidSkill.skillCd : 0;
                }
            }
            else
            {
                if (i != 2 && Player.Instance.skills[i] != null)
                {
                    imgSkillCD[i].fillAmount = Player.Instance.skills[i].MidSkill.skillCd != 0 ? skillPetCD[i] / Player.Instance.skills[i].MidSkill.skillCd : 0;
                }
            }
        }
        #endregion

        UpdateRedAlert();
        UpdateEnergyBar();
        UpdateBuff();
        NoEnemy();
        UpdateTutorial();
        CheckEndCG();
        UpdateWatch();
        UpdateReviveBtn();

        // Retries the deferred tutorials once the hero can be interrupted.
        if(isCheckPetSkill && Player.Instance.isCanBeInterrupt())
        {
            SetPetSkillTeach();
        }
        if (isCheckAttack && Player.Instance.isCanBeInterrupt())
        {
            isCheckAttack = false;
            DataManager.Instance.SetStartTeach(tutorialAttack);
        }
        if (isCheckSkill0 && Player.Instance.isCanBeInterrupt())
        {
            isCheckSkill0 = false;
            GetComponent<BtnControlGame>().btnSkill[0].gameObject.SetActive(true);
            DataManager.Instance.SetStartTeach(tutorialSkill0);
        }
        if(isCheckChangePet && Player.Instance.isCanBeInterrupt())
        {
            SetChangePetTeach();
        }
    }

    void UpdateReviveBtn()
    {
        // While the revive screen is up, the upgrade hint shows if the hero's level is below the
        // levelLimit configured for that level.
        if (tfRevive.gameObject.activeInHierarchy)
        {
            if (DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level < ConfigData.Instance().roleConfigData[DataManager.Instance.curPlayerI][(int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level].levelLimit)
            {
                objDeadUpgrade.SetActive(true);
            }
            else
            {
                objDeadUpgrade.SetActive(false);
            }
        }
    }

    public void OnClickAutomatic()
    {

    }

    public void OnClickSkill(int i)
    {
        // Pressing a skill ends a running tutorial. Before the first chapter is passed this also
        // raises pet 0 (or the current pet) to level 10 and spawns it.
        if(DataManager.Instance.savePassChapterI < 0 && Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTutorial) != null)
        {
            DataManager.Instance.SetEndTeach();
        }
        if (DataManager.Instance.savePassChapterI == 0 && Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTutorial) != null)
        {
            DataManager.Instance.SetEndTeach();
            DataManager.Instance._savePets[DataManager.Instance.curPetI < 0 ? 0 : DataManager.Instance.curPetI].petLevel = 10;
            SceneManager.Instance.InstantiatePet();
        }            
        // The cooldown is started only when SetSkill reports the skill actually fired, so a
        // refused press costs nothing.
        if (LevelManger.Instance.CurIsUsePet)
        {
            if(skillPetCD[i] <= 0 && Player.Instance && Player.Instance.SetSkill(i))
                skillPetCD[i] = Player.Instance.skills[i].MidSkill.skillCd;
        }
        else
        {
            // Pet-combo skill in the first chapter without an owned pet: the first press fires
            // regardless of cooldown, and later presses fire only if pet 0 is owned.
            if(DataManager.Instance.savePassChapterI == 0 && i == 2 && !DataManager.Instance.isHavePet()){
                if(DataManager.Instance.isFirstPetSkill){
                    DataManager.Instance.isFirstPetSkill = false;
                    if(Player.Instance && Player.Instance.SetSkill(i))
                        skillCD[i] = Player.Instance.skills[i].MidSkill.skillCd;
                }
                else if(skillCD[i] <= 0){
                    //没有宠物不能使用
                    if(DataManager.Instance._savePets[0].isHave)
                    {
                        if (Player.Instance && Player.Instance.SetSkill(i))
                            skillCD[i] = Player.Instance.skills[i].MidSkill.skillCd;
                    }
                    else return;
                }
            }
            else if (skillCD[i] <= 0 && Player.Instance && Player.Instance.SetSkill(i))
                skillCD[i] = Player.Instance.skills[i].MidSkill.skillCd;
        }
    }

    public void OnClickJump()
    {
        if(Player.Instance) Player.Instance.SetJump();
    }

    public void OnClickKO()
    {
        // Input is released before the fatal skill so no held move keeps running through it.
        if(Player.Instance.BeCanUseFatalSkill())
        {
            AllPressUp();
            SceneManager.Instance.setFatalSkill();
        }
    }

    public void KOWord()
    {
        // Raises the UI camera above the scene and hides the HUD; the KO effect for the active
        // hero, or the shiyongIndex one, appears after koWordDelayTime.
        UIStart.instance.UICamera.depth = 20;
        HideAllUI(true);
        Tool.SetCoroutine(this, () =>
        {
            // With koWordDelayTime above 3.5 the KO effect never shows, while the UI stays hidden
            // until HideKoWord.
            if (koWordDelayTime > 3.5f) return;
            if (isInShiYong)
            {
                effectKO[shiyongIndex].SetActive(true);
            }
            else
            {
                effectKO[DataManager.Instance.curPlayerI].SetActive(true);
            }
        }, koWordDelayTime);
    }

    public void HideKoWord()
    {
        // Turns off every KO effect, then restores camera depth 2 and the HUD that KOWord hid.
        for(int i = 0; i < effectKO.Length; i++)
        {
            if(effectKO[i] != null)
                effectKO[i].SetActive(false);
        }
        UIStart.instance.UICamera.depth = 2;
        HideAllUI(false);
    }

    //无宠物时引导
    public void OnClickSwitchRole()
    {
        // In the first chapter without an owned pet the switch only works after SetChangePetTeach
        // set isFirstChangePet. The first switch ends the tutorial; later summons need pet 0
        // owned, while returning from the pet is always allowed.
        if(DataManager.Instance.savePassChapterI == 0 && !DataManager.Instance.isHavePet())
        {
            if (!DataManager.Instance.isFirstChangePet)
            {
                return;
            }

            if(!isTeachChangePet)
            {
                isTeachChangePet = true;
                DataManager.Instance.SetEndTeach();
                SetChangePlayer(true);
            }
            else if(!LevelManger.Instance.CurIsUsePet)
            {
                if(DataManager.Instance._savePets[0].isHave)
                {
                    SetChangePlayer(true);
                }
                else return;
            }
            else
            {
                SetChangePlayer(true);
            }
        }
        else
        {
            SetChangePlayer(true);
        }
    
    }

    public void OnClickSwitchPad()
    {
        // Toggles between the button pad (kinds 0 and 1) and the joystick (kind 2); the choice is
        // kept in DataManager but not saved here.
        if(DataManager.Instance.controlKind == 0 || DataManager.Instance.controlKind == 1)
        {
            DataManager.Instance.controlKind = 2;
            controlPad[0].SetActive(false);
            controlPad[1].SetActive(true);
        }
        else if(DataManager.Instance.controlKind == 2)
        {
            DataManager.Instance.controlKind = 1;
            controlPad[0].SetActive(true);
            controlPad[1].SetActive(false);
        }
    }

    public void OnClickBuff(int i)
    {
        // Shows the tooltip of buff i until UpdateBuff sees the press released.
        imgBuff[i].gameObject.SetActive(true);
        isInClickBuff = true;
    }

    void UpdateBuff()
    {
        if(!isInClickBuff)
        {
            return;
        }

        // A mouse release or the end of the first touch hides all buff tooltips at once.
        if(Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            for(int i = 0; i < imgBuff.Length; i++)
            {
                imgBuff[i].gameObject.SetActive(false);
            }
            isInClickBuff = false;
        }
    }

    //点击天界
    public void OnClickSky(PointerEventData eventData)
    {
        // Converts the tap from screen pixels to a 960-unit-wide reference space relative to
        // rtSky; on a 1080-pixel-wide screen a tap at x 540 gives 480 minus rtSky's anchored x.
        Vector2 dir = new Vector2(eventData.position.x / Screen.width * 960 - rtSky.anchoredPosition.x, eventData.position.y / Screen.width * 960 - rtSky.anchoredPosition.y);

        int effectI = 0;
        foreach (GameObject e in effectClick)
        {
            e.SetActive(false);
        }
        // Heroes 0 and 4 use effect 0, heroes 2 and 3 pick effect 1 or 2 at random, and any other
        // hero keeps effect 0.
        if (DataManager.Instance.curPlayerI == 0 || DataManager.Instance.curPlayerI == 4)
        {
            effectI = 0;
        }
        if (DataManager.Instance.curPlayerI == 2 || DataManager.Instance.curPlayerI == 3)
        {
            //随机点
            if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
            {
                effectI = 1;
            }
            else
            {
                effectI = 2;
            }
        }
        effectClick[effectI].transform.localPosition = new Vector3(dir.x, dir.y, 0);
        effectClick[effectI].SetActive(true);

        damage.transform.localPosition = new Vector3(dir.x, dir.y, 0);

        // Tap effects and the damage marker move on every tap, but only taps in the tapping phase
        // are counted.
        if (!beQTE) return;

        if(DataManager.Instance.savePassChapterI < 1)
        {
            DataManager.Instance.SetEndTeach();
        }

        // The count is read and reset at the next one-second check in CheckQteAttack.
        clickNum++;
        Player.Instance.SetAttackQTEBoss();
        lastClickScreenTm = Time.time;
    }

    //升级
    public void OnClickUpgrade()
    {
        // When the revive screen offered the free-revive upgrade tutorial, opening the upgrade
        // panel ends that tutorial; the game stays paused while the panel is open.
        if(isCanSetDeadTeach)
        {
            DataManager.Instance.SetEndTeach();
        }
        SoundManager.self.SetEffectAC(SoundManager.self.level);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelAotemanUpdate2);
        TimeScale.SetPause(true);
    }

    #region 点击宠物切换用的函数
    // 点击宠物切换用的函数
    //宠物头像用的是宠物自己的id，宠物模型用的是宠物奥特曼的id
    private void InitChangePet()
    {
        // Without a selected pet, charges and stay time keep their previous values.
        if (DataManager.Instance.curPetI < 0)
        {
            return;
        }

        // Runs before the level is read, so in the tutorial chapters pet 0 counts as level 1.
        SpecialDo();

        // With changeLevel {5, 10}, a level-12 pet gets 3 summons, level 7 gets 2, level 3 gets 1;
        // the charge sprites use index count minus one.
        if ((int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel >= changeLevel[1])
        {
            changeTimes = 3;
            changeTotalTimes = 3;
            foreach (var i in imgChangeTimes)
            {
                i.sprite = spChangeTimes[2];
            }
            foreach (var i in imgChangeTotalTimes)
            {
                i.sprite = spChangeTotalTimes[2];
            }
        }
        else if ((int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel >= changeLevel[0])
        {
            changeTimes = 2;
            changeTotalTimes = 2;
            foreach (var i in imgChangeTimes)
            {
                i.sprite = spChangeTimes[1];
            }
            foreach (var i in imgChangeTotalTimes)
            {
                i.sprite = spChangeTotalTimes[1];
            }
        }
        else
        {
            changeTimes = 1;
            changeTotalTimes = 1;
            foreach (var i in imgChangeTimes)
            {
                i.sprite = spChangeTimes[0];
            }
            foreach (var i in imgChangeTotalTimes)
            {
                i.sprite = spChangeTotalTimes[0];
            }
        }

        // Takes the entry with the highest level at or below the pet's; with entries (1, 10 s),
        // (5, 15 s), (10, 20 s) a level-7 pet stays 15 seconds.
        petStayTime = petLevelStarTime.Where(q => q.level <= (int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel).OrderByDescending(c => c.level).FirstOrDefault().time;
    }

    public void SetChangePlayer(bool isHaveChangeCD)
    {
        //没宠物
        if(!isHasPet)
        {
            return;
        }

        // With isHaveChangeCD true a summon needs a charge left; returning from pet to hero is
        // never blocked by charges.
        if(isHaveChangeCD && !LevelManger.Instance.CurIsUsePet && changeTimes == 0)
        {
            return;
        }
        // Input is released first so the swap does not inherit a held direction or button.
        AllPressUp();
        if (!LevelManger.Instance.CurIsUsePet)
        {
            // Hero to pet: the game pauses, the summon card and effect play, the switch sound
            // comes after 1 second and the swap itself after switchingTime.
            if (Player.Instance.isCanChangePlayer())
            {
                Pet.Instance.SetBodyTFShow(false);
                effectCallPet.SetActive(true);
                TimeScale.SetPause(true);

                gObjPetCard.texture = gObjPetCardTexture[DataManager.Instance.curPetI];
                Tool.SetCoroutine(this, () =>
                {
                    SoundManager.self.SetEffectAC(SoundManager.self.ef_switch[DataManager.Instance.curPetI]);
                }, 1f, true);

                Tool.SetCoroutine(this, SetChangePlayerMiddle, switchingTime, true);
            }
        }
        else { SetChangePlayerTail(); }
    }

    void SetChangePlayerMiddle()
    {
        // Ends the summon effect and resumes time before the swap, so the new form starts in
        // running time.
        effectCallPet.SetActive(false);
        TimeScale.SetPause(false);
        SetChangePlayerTail();
    }

    void SetChangePlayerTail()
    {
        // The UI is only rearranged when ChangePlayerOrPet reports a finished swap; after it
        // CurIsUsePet already names the new form.
        if (SceneManager.Instance.ChangePlayerOrPet())//是真正换完了
        {
            if (!LevelManger.Instance.CurIsUsePet)
            {
                // Back in hero form: the HP bar and large hero button return and the pet timer is
                // cleared.
                xuetiao.SetActive(true);
                timeBar.SetActive(false);
                btnBigAoteman.gameObject.SetActive(true);
                btnBigPet.gameObject.SetActive(false);
                btnSmallAoteman.gameObject.SetActive(false);
                btnSmallPet.gameObject.SetActive(true);
                petCurStayTime = 0;
            }
            else
            {
                xuetiao.SetActive(false);
                timeBar.SetActive(true);
                btnBigAoteman.gameObject.SetActive(false);
                btnBigPet.gameObject.SetActive(true);
                btnSmallAoteman.gameObject.SetActive(true);
                btnSmallPet.gameObject.SetActive(false);
                // Pet form: the timer refills to petStayTime, or int.MaxValue during the trial and
                // the first tutorial switch so the pet never times out.
                petCurStayTime = petStayTime;

                if(isShiYongBaLaiLu)
                {
                    petCurStayTime = int.MaxValue;
                }
                if(DataManager.Instance.isFirstChangePet)
                {
                    petCurStayTime = int.MaxValue;
                }
                // A tutorial switch flagged by SetChangePetTeach keeps its charge and clears the
                // flag; any other summon spends one.
                if (isNoConsumeSwitchTime)
                {
                    isNoConsumeSwitchTime = false;
                }
                else
                {
                    changeTimes--;
                }

                // Charge bars show what is left, e.g. 2 of 3 gives a fill of about 0.667.
                imgPetTimes[0].fillAmount = 1f * changeTimes / changeTotalTimes;
                imgPetTimes[1].fillAmount = 1f * changeTimes / changeTotalTimes;
            }

            UpdateDisplay();
        }
        // The KO button exists only in hero form.
        if(LevelManger.Instance.CurIsUsePet)
        {
            gObjKO.SetActive(false);
        }
        else 
        {
            gObjKO.SetActive(true);
        }
    }


    #endregion

    public void OnClickPause()
    {
        Player player;
        // In pet form the pause check reads SceneManager.nowPlayer; a form in the Skill state
        // cannot pause.
        if (LevelManger.Instance.CurIsUsePet)
        {
            player = SceneManager.Instance.nowPlayer;
        }
        else player = Player.Instance;
        if (player.stateType == PlayerStateType.Skill) return;

        PauseGame();
    }

    void PauseGame()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        tfPause.gameObject.SetActive(true);
        tfExit.gameObject.SetActive(false);

        // The continue handler sits above the pause handler from OnEnable, so the back action
        // resumes play while the menu or its exit dialog is open. OnClickPauseContinue,
        // OnClickExitGiveUp and OnClickExitSure pop it.
        Singleton<UIManager>.mInstance.PanelAction.Add(() =>
        {
            OnClickPauseContinue();
        });

        // Tells the SDK layer that the game paused before time is frozen.
        LSDKManager.Instance.sdkInstance.OnGamePause();

        // The pause screen advertisement is skipped while a tutorial panel is open.
        if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTutorial) == null)
        {
            DataManager.Instance.OpenScreenAdvertisement(2);
        }

        TimeScale.SetPause(true);
    }

    public void OnClickForward()
    {
        // Forward and Cross pick the control kind and save it at once.
        DataManager.Instance.controlKind = 1;
        DataManager.Instance.SetSaveData();
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
    }

    public void OnClickCross()
    {
        DataManager.Instance.controlKind = 2;
        DataManager.Instance.SetSaveData();
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
    }

    public void OnClickPauseContinue()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        tfPause.gameObject.SetActive(false);
        tfExit.gameObject.SetActive(false);
        TimeScale.SetPause(false);

        // Pops the continue action pushed by PauseGame.
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
        {
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
        }
    }

    public void OnClickPauseExit()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        // Swaps the pause menu for the exit confirmation; the continue action stays on the stack
        // so back still resumes.
        tfPause.gameObject.SetActive(false);
        tfExit.gameObject.SetActive(true);
    }

    public void OnClickExitGiveUp()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        tfExit.gameObject.SetActive(false);
        TimeScale.SetPause(false);

        // Cancels exit: resumes play and pops the continue action.
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
        {
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
        }
    }

    public void OnClickExitSure()
    {
        // isClickExit keeps CheckEndCG from closing the panel during the exit.
        isClickExit = true;

        TimeScale.SetPause(false);
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
        {
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
        }
        LevelManger.Instance.isGameOver = true;
        // A selected pet that is not owned is replaced by pet 0 before leaving.
        if (DataManager.Instance.curPetI >= 0 && !DataManager.Instance._savePets[DataManager.Instance.curPetI].isHave)
        {
            DataManager.Instance.curPetI = 0;
        }
        // A hero that is not owned goes back to level 1; an owned one, in the isShiYongX case,
        // gets hero 4's level restored from OriOuBuLevel.
        if (!DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].isHave)
        {
            DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level = 1;
        }
        else
        {
            if (SceneManager.Instance.isShiYongX)
            {
                DataManager.Instance._savePlayers[4].level = SceneManager.Instance.OriOuBuLevel;
            }
        }

        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        GameManager.Instance.gamestate = GameState.Failed;
        StartCoroutine(StartGoBackChapter());
    }

    IEnumerator StartGoBackChapter()
    {
        // Pools are hidden before the chapter scene load and the coroutine waits for the load to
        // finish before swapping the panels.
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelLoading);
        ResourcePool.Instance.SetHideAll();
        DataManager.Instance.UIPool.SetHideAll();
        Coroutine co = StartCoroutine(Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelLoading).GetComponent<PanelLoading>().StartLoadScene(DataManager.Instance.chapterIdToDesName(DataManager.Instance.selectChapterI)));

        yield return co;

        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelLoading);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.GamePanel);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectAoteman);
        SoundManager.self.SetPlayBgAC(SoundManager.self.bg_miracal);
    }

    public void OnClickRevive()
    {
        // Free revive from the upgrade tutorial: isNoDead is cleared and saved, and reviveTime is
        // not raised, so the next paid revive still costs the current price.
        if(isCanSetDeadTeach)
        {
            isCanSetDeadTeach = false;
            DataManager.Instance.isNoDead = false;
            DataManager.Instance.SetSaveData();
            DataManager.Instance.SetEndTeach();
            HideAllUI(false);
            tfRevive.gameObject.SetActive(false);
            isRevive = true;
            Player.Instance.SetRelive();
            SoundManager.self.SetEffectAC(SoundManager.self.ef_revive);
            RefreshSkillCd();
            DataManager.Instance.curReviveNum += 1;
        }
        else
        {
            // Paid revive needs reviveTime * 100 diamonds; the price grows after each success up
            // to 300.
            if (Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count >= reviveTime * 100)
            {
                Payment.Instance.UseItem(ItemIdEnum.ZuanShi, reviveTime * 100, DataManager.Instance.GetPlayerItemId(DataManager.Instance.curPlayerI));
                HideAllUI(false);
                tfRevive.gameObject.SetActive(false);
                isRevive = true;
                Player.Instance.SetRelive();
                SoundManager.self.SetEffectAC(SoundManager.self.ef_revive);
                if (reviveTime < 3)
                {
                    reviveTime++;
                }
                RefreshSkillCd();
                DataManager.Instance.curReviveNum += 1;
            }
            else if (Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count < reviveTime * 100)
            {
                // Short of diamonds, a purchase popup opens asking for the shortfall, e.g.
                // reviveTime 2 with 150 diamonds asks for 50. Its confirm action checks the
                // balance again before reviving.
                System.Action confirmAction = () =>
                {
                    if (Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count >= reviveTime * 100)
                    {
                        Payment.Instance.UseItem(ItemIdEnum.ZuanShi, reviveTime * 100, DataManager.Instance.GetPlayerItemId(DataManager.Instance.curPlayerI));
                        HideAllUI(false);
                        tfRevive.gameObject.SetActive(false);
                        isRevive = true;
                        Player.Instance.SetRelive();
                        SoundManager.self.SetEffectAC(SoundManager.self.ef_revive);
                        if (reviveTime < 3)
                        {
                            reviveTime++;
                        }
                        RefreshSkillCd();
                        DataManager.Instance.curReviveNum += 1;
                    }
                };
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTanChu);
                PanelTanChu panelTanChu = Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>();
                panelTanChu.InitBuy(3, reviveTime * 100 - Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count, confirmAction);
            }
        }
        // The display and the log entry run on every press, whether or not a revive happened.
        UpdateDisplay();
        Logment.Instance.SetPageLog(false, "战斗界面", "立即复活", Singleton<UIManager>.mInstance.beforePanelName);
    }

    public void ChargingBeforeDead()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.ef_dead);
        // In chapter 6, while hero 3 is not owned and chapter 6 is not yet passed, death calls
        // ChangePlayer(3) and play resumes instead of the revive screen.
        if(DataManager.Instance.selectChapterI == 6 && !DataManager.Instance._savePlayers[3].isHave && DataManager.Instance.savePassChapterI < 6)
        {
            ChangePlayer(3);
            LevelManger.Instance.NoticeEnemy(false);
            LevelManger.Instance.SetStopAnimator(false);
            GameManager.Instance.gamestate = GameState.GameRun;
        }
        else
        {
            // Normal death: isRevive false lets ReviveCountDown fail the run unless a revive
            // happens first.
            isRevive = false;
            AllPressUp();
            HideAllUI(true);
            this.Dead();
        }
    }

    void RefreshSkillCd()
    {
        for(int i = 0; i < skillCD.Length; i++)
        {
            skillCD[i] = 0;
        }
    }

    public void Dead()
    {
        tfRevive.gameObject.SetActive(true);

        // Hides the first nine countdown digits; ReviveCountDown shows them one at a time.
        for (int i = 0; i < 9; i++)
        {
            countDown[i].gameObject.SetActive(false);
        }

        //是否有可以升级的
        if (DataManager.Instance.isNoDead && DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].isHave && DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level < ConfigData.Instance().roleConfigData[DataManager.Instance.curPlayerI][(int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level].levelLimit)
        {
            isCanSetDeadTeach = true;
        }
            
        SoundManager.self.SetPlayBgAC(false);
        StartCoroutine(ReviveCountDown());
        StartCoroutine(RedAlert2());
        if(isCanSetDeadTeach)
        {
            DataManager.Instance.SetStartTeach(tutorialReviveUpgrade);
            textRevive.text = LanguageManager.instance.GetString("本次复活免费");
        }
        else
        {
            textRevive.text = string.Format(LanguageManager.instance.GetString("{0}钻石复活"), reviveTime * 100);
        }
    }

    IEnumerator ReviveCountDown()
    {
        // Counts from 10 down to 2, one second a step: count 10 shows digit 9, then each step
        // hides countDown[count] and shows countDown[count - 1], so the last shown is digit 1 and
        // countDown needs at least 10 entries. A revive sets count to 1 so the loop ends after the
        // current wait.
        int count = 10;
        while (count > 1)
        {
            if (count <= 9)
            {
                countDown[count].gameObject.SetActive(false);
                countDown[count - 1].gameObject.SetActive(true);
            }
            else
            {
                countDown[count - 1].gameObject.SetActive(true);
            }

            if (!isRevive)
            {
                SoundManager.self.SetEffectAC(SoundManager.self.revive);
            }

            if (isRevive)
            {
                count = 1;
            }

            yield return new WaitForSeconds(1);

            count--;
        }

        SoundManager.self.SetPlayBgAC(true);

        // Still dead after the countdown: the run fails and the failure panel replaces this one.
        if (!isRevive)
        {
            GameManager.Instance.gamestate = GameState.Failed;
            Singleton<UIManager>.mInstance.CloseUI(EnumUIType.GamePanel);
            Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelFailure);
        }
    }

    void UpdatePoint()
    {
        // An empty pet timer sends the pet back to the hero as soon as the hero can switch; this
        // check runs every frame.
        if (petCurStayTime <= 0)
        {
            petCurStayTime = 0;
            if (LevelManger.Instance.CurIsUsePet && Player.Instance.isCanChangePlayer())
            {
                SetChangePlayer(true);
            }
        }
        else
        {
            // The pet timer only runs once hadFinishComeIn is set.
            if (Singleton<Version>.mInstance.hadFinishComeIn)
            {
                petCurStayTime -= Time.deltaTime;
            }
            if (petCurStayTime <= 0 && Player.Instance.isCanChangePlayer())
            {
                SetChangePlayer(true);
            }
        }

        if (LevelManger.Instance.CurIsUsePet)
        {
            // Time bar fill is remaining over total; the effect marker moves along 231 units from
            // -87.3, so half the time left puts it at 28.2.
            imgPetTime.fillAmount = petCurStayTime / petStayTime;
            Tool.SetLocalPositionX(tfPetTimeEffect, petCurStayTime / petStayTime * 231 - 87.3f);
            // Formats as mm:ss.cc; 75.46 seconds gives 0,1 : 1,5 . 4,6 which reads 01:15.46.
            textCountDown.text = string.Format("{0}{1}:{2}{3}.{4}{5}", (int)petCurStayTime / 600, ((int)petCurStayTime % 600 / 60), (int)petCurStayTime % 60 / 10, (int)petCurStayTime % 60 % 10, (int)((petCurStayTime - (int)petCurStayTime) * 10), (int)((petCurStayTime - (int)petCurStayTime) * 100 % 10));
            if(isShiYongBaLaiLu && textCountDown.gameObject.activeSelf)
            {
                textCountDown.gameObject.SetActive(false);
            }
            if(DataManager.Instance.isFirstChangePet && textCountDown.gameObject.activeSelf)
            {
                textCountDown.gameObject.SetActive(false);
            }
        }
        else imgHp.fillAmount = Player.Instance.curHp / Player.Instance.HP;

        // The label is capped at 100 percent; the fill gets rate / 100 and Unity clamps fillAmount
        // to 0..1.
        textKO.text = string.Format("{0}%", LevelManger.Instance.CurDodgeRate > 100f ? 100 : LevelManger.Instance.CurDodgeRate);
        imgKO.fillAmount = LevelManger.Instance.CurDodgeRate / 100;

        // The first time the fatal skill becomes usable a finger tip is shown and the flag saved;
        // the glow of the active hero's KO button stays on while it is usable.
        if(Player.Instance.BeCanUseFatalSkill())
        {
            if(!DataManager.Instance.isSetFatal)
            {
                DataManager.Instance.isSetFatal = true;
                DataManager.Instance.SetSaveData();
                DataManager.Instance.ShowFinger(tipInfoFatal);
            }
            if (isInShiYong)
            {
                effectBtnKO[shiyongIndex].SetActive(true);
            }
            else
            {
                effectBtnKO[DataManager.Instance.curPlayerI].SetActive(true);
            }
        }
        else
        {
            foreach (GameObject item in effectBtnKO)
            {
                item.SetActive(false);
            }
        }

        // Name label: the pet shows its configured name and level, the hero its name with a fixed
        // word removed in raw and localized form.
        if (LevelManger.Instance.CurIsUsePet)
        {
            if(DataManager.Instance.curPetI >= 0)
                textHeroName.text = string.Format("{0}  "+LanguageManager.instance.GetString("等级")+":{1}", ConfigData.Instance().petConfigData[DataManager.Instance.curPetI][(int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel].name, (int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel);
        }
        else
        {
            if(!isInShiYong)
                textHeroName.text = string.Format("{0}  " + LanguageManager.instance.GetString("等级") + ":{1}", ConfigData.Instance().roleConfigData[DataManager.Instance.curPlayerI][(int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level].name.Replace("奥特曼",string.Empty).Replace(LanguageManager.instance.GetString("奥特曼"), string.Empty) , (int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level);
        }

        // After a win the monster bar and map are hidden every frame.
        if (GameManager.Instance.gamestate == GameState.Win)
        {
            goMonstHp.SetActive(false);
            gObjGameMap.SetActive(false);
        }
    }

    public void UpdateMonsterHp(bool isExist, float monsterCurHp, float monsterMaxHp, EnemyType enemyType)
    {
        if (isExist)
        {
            // First report of a living monster while the bar is hidden: sets name, portrait and
            // max HP and caches the HP, so no damage is sent that frame. Enemy types not listed
            // keep the previous portrait.
            if(!goMonstHp.activeSelf && monsterCurHp > 0)
            {
                textMonsterName.text = LevelManger.Instance.EnemyName(enemyType);
                switch (enemyType)
                {
                    case EnemyType.QiJieLa:
                        imgMonst.sprite = spMonst[0];
                        break;
                    case EnemyType.GeErZanBoss:
                        imgMonst.sprite = spMonst[1];
                        break;
                    case EnemyType.BeiLiYa:
                        imgMonst.sprite = spMonst[2];
                        break;
                    case EnemyType.BaErTang:
                        imgMonst.sprite = spMonst[3];
                        break;
                    case EnemyType.DiSiMeng:
                        imgMonst.sprite = spMonst[4];
                        break;
                    case EnemyType.GuiLianGuiBoss:
                        imgMonst.sprite = spMonst[5];
                        break;
                    case EnemyType.LandCloseEnemyBoss:
                        imgMonst.sprite = spMonst[6];
                        break;
                }
                this.monsterMaxHp = monsterMaxHp;
                mBloodBar.Init(monsterMaxHp, enemyType);
                this.monsterCurHp = monsterCurHp;
            }
            goMonstHp.SetActive(true);

            // Damage is the drop since the last report, e.g. 500 to 450 sends 50; a rise sends a
            // negative amount.
            if(this.monsterCurHp != monsterCurHp)
            {
                mBloodBar.GetHurt(this.monsterCurHp - monsterCurHp);
            }
            this.monsterCurHp = monsterCurHp;

            // A dead monster hides its bar and brings back the map; a living one does the reverse.
            if (monsterCurHp <= 0)
            {
                goMonstHp.SetActive(false);
                gObjGameMap.SetActive(true);
            }
            else
            {
                goMonstHp.SetActive(true);
                gObjGameMap.SetActive(false);
            }
        }
        else
        {
            goMonstHp.SetActive(false);
            gObjGameMap.SetActive(true);
        }
    }

    IEnumerator RedAlert()
    {
        // Pulses the red overlay between transparent and opaque while low health lasts; the check
        // runs only between full cycles, so a pulse always finishes.
        while (isOpenAlert && GameManager.Instance.gamestate != GameState.Failed && isRevive)
        {
            while (imgRed.GetComponent<CanvasGroup>().alpha < 1)
            {
                imgRed.GetComponent<CanvasGroup>().alpha += Time.deltaTime * flashSpeed;
                yield return null;
            }

            while (imgRed.GetComponent<CanvasGroup>().alpha > 0)
            {
                imgRed.GetComponent<CanvasGroup>().alpha -= Time.deltaTime * flashSpeed;
                yield return null;
            }
        }
    }

    IEnumerator RedAlert2()
    {
        // Death flash: starts fully opaque and pulses at 2 alpha per second until a revive sets
        // isRevive.
        imgRed.GetComponent<CanvasGroup>().alpha = 1;
        while (!isRevive)
        {
            while (imgRed.GetComponent<CanvasGroup>().alpha < 1)
            {
                imgRed.GetComponent<CanvasGroup>().alpha += Time.deltaTime * 2;
                yield return null;
            }

            while (imgRed.GetComponent<CanvasGroup>().alpha > 0)
            {
                imgRed.GetComponent<CanvasGroup>().alpha -= Time.deltaTime * 2;
                yield return null;
            }
        }
    }

    void UpdateRedAlert()
    {
        if (redPercent > 100)
            redPercent = 100;

        if (redPercent < 0)
            redPercent = 0;

        // With redPercent 30, a hero at 250 of 1000 HP has ratio 0.25, below 0.3, so the flash
        // starts once and runs until health recovers.
        if (Player.Instance.curHp / Player.Instance.HP < (float)redPercent / 100)
        {
            if (!isOpenAlert)
            {
                isOpenAlert = true;
                StartCoroutine(RedAlert());
            }
        }
        else
        {
            isOpenAlert = false;
        }
    }

    void UpdateEnergyBar()
    {
        if (imgEnergyBar.fillAmount < 1)
        {
            // Refill goes into the bar unless a spend just succeeded and the bar is still on
            // screen; then it is stored in energyUncountTime.
            if (!energyReturn || energyBarTime <= 0)
            {
                imgEnergyBar.fillAmount = imgEnergyBar.fillAmount + addBarPersent * Time.deltaTime;
            }
            else
            {
                energyUncountTime += addBarPersent * Time.deltaTime;
            }
        }
        else
        {
            imgEnergyBar.fillAmount = 1;
        }

        if (energyBarTime > 0)
        {
            energyBarTime -= Time.deltaTime;

            // While visible, the bar follows a point near the top of the hero's
            // CharacterController, projected from the main camera to the UI camera.
            Transform pos = Player.Instance.curTransform;

            if (Camera.main != null)
            {
                Vector3 posTemp = Camera.main.WorldToScreenPoint(pos.position + new Vector3(0, Player.Instance.GetComponent<CharacterController>().height - 1f, 0));
                posTemp = CameraManager.Instance.UICamera.ScreenToWorldPoint(posTemp);
                posTemp.z = 1;
                gObjEnergyBar.transform.position = posTemp;
            }

            // Starts the half-second fade-out in the frame the timer drops through 0.5.
            if (energyBarTime <= 0.5f && energyBarTime + Time.deltaTime > 0.5f)
            {
                StartCoroutine(FadeOut());
            }
        }
        else
        {
            // Any refill deferred while the bar was visible is added back here and the store
            // cleared; with addBarPersent 0.1 and 2 visible seconds that adds 0.2.
            if (energyBarTime + Time.deltaTime > 0)
            {
                imgEnergyBar.fillAmount += energyUncountTime;
                energyUncountTime = 0;
            }
            energyBarTime = 0;
            gObjEnergyBar.gameObject.SetActive(false);
        }
    }

    public bool isEnergyEnough()
    {
        // Every call shows the bar for 2 seconds, even when the spend fails.
        gObjEnergyBar.gameObject.SetActive(true);
        energyBarTime = 2f;
        StartCoroutine(FadeIn());

        Transform pos = Player.Instance.curTransform;

        if (Camera.main != null)
        {
            Vector3 posTemp = Camera.main.WorldToScreenPoint(pos.position + new Vector3(0, Player.Instance.GetComponent<CharacterController>().height - 3f, 0));
            posTemp = CameraManager.Instance.UICamera.ScreenToWorldPoint(posTemp);
            posTemp.z = 1;
            gObjEnergyBar.transform.position = posTemp;
        }

        // energyReturn is cleared first, so only a successful spend defers refill.
        energyReturn = false;
        // Fill below the cost returns false and leaves it unchanged; fill 0.5 with cost 0.3 leaves
        // 0.2 and returns true.
        if (imgEnergyBar.fillAmount < consumePersent)
        {
            return false;
        }
        else
        {
            imgEnergyBar.fillAmount -= consumePersent;
            energyReturn = true;
            return true;
        }
    }

    IEnumerator FadeIn()
    {
        // Fades in at 2 alpha per second, about half a second from transparent.
        while (gObjEnergyBar.GetComponent<CanvasGroup>().alpha < 1)
        {
            gObjEnergyBar.GetComponent<CanvasGroup>().alpha += Time.deltaTime * 2;
            yield return null;
        }
        gObjEnergyBar.GetComponent<CanvasGroup>().alpha = 1;
    }

    IEnumerator FadeOut()
    {
        // Starts from opaque and fades over about half a second, ending at exactly 0.
        gObjEnergyBar.GetComponent<CanvasGroup>().alpha = 1;
        while (gObjEnergyBar.GetComponent<CanvasGroup>().alpha > 0)
        {
            gObjEnergyBar.GetComponent<CanvasGroup>().alpha -= Time.deltaTime * 2;
            yield return null;
        }
        gObjEnergyBar.GetComponent<CanvasGroup>().alpha = 0;
    }

    public void AllPressUp()
    {
        // Releases every virtual button and joystick and stops the hero's movement, so input held
        // when the HUD hides or time pauses does not keep acting.
        GetComponent<BtnControlGame>().OnClickButtonUp();
        controlPad[0].GetComponent<Joy2>().isClickLeft = false;
        controlPad[0].GetComponent<Joy2>().isClickRight = false;
        controlPad[1].GetComponent<Joystick>().isClick = false;
        controlPad[1].GetComponent<Joystick>().controlcenter.anchoredPosition = Vector2.zero;
        Player.Instance.isRun = false;
        Player.Instance.CurSpeedZ = 0;
        Player.Instance.SetMoveControlDir(false, false);
    }

    void UpdateDisplay()
    {
        // In the trial the display uses shiyongIndex and a fixed level 5 instead of the current
        // hero's data.
        if(isInShiYong)
        {
            UpdateDisplay2(shiyongIndex, 5);
            return;
        }

        textHeroName.text = string.Format("{0}  " + LanguageManager.instance.GetString("等级") + ":{1}", ConfigData.Instance().roleConfigData[DataManager.Instance.curPlayerI][(int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level].name.Replace("奥特曼", string.Empty).Replace(LanguageManager.instance.GetString("奥特曼"), string.Empty), (int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level);
        imgHeadAtm[0].sprite = spAoteman[DataManager.Instance.curPlayerI];
        imgHeadAtm[1].sprite = spAoteman[DataManager.Instance.curPlayerI];

        SetPetHead();

        ChangeSkillImg();

    }

    void UpdateWatch()
    {
        if(hasWatch)
        {
            // d is the remaining limit; under 20 seconds the red watch shows, and at 0 the watch
            // hides.
            float d = totalTime - LevelManger.Instance.curLevelUsedTm;
            if(d <= 20f)
            {
                gObjWatchRed.SetActive(true);
                textWatch.color = Color.red;
            }
            else
            {
                gObjWatchRed.SetActive(false);
            }
            if(d <= 0)
            {
                d = 0;
                gObjWatch.SetActive(false);
            }
            // Formats as mm:ss; 125 seconds gives 0, 2, 0, 5 which reads 02:05.
            textWatch.text = string.Format("{0}{1}:{2}{3}", (int)d / 600, (int)d / 60 % 10, (int)d / 10 % 6, (int)d % 10);
        }
    }

    void CheckQtePre()
    {

    }

    void CheckQteAttack()
    {
        if(beQTE)
        {
            // Every frame the QTE animation loses reduce per second; once per second the taps of
            // the last window add speed back and the count restarts.
            Player.Instance.SetQTEAniSpeed(-reduce * Time.deltaTime, true);
            if(Time.time - lastClickTm >= 1)
            {
                lastClickTm = Time.time;

                float addSpeed = GetSpeedAdd();
                clickNum = 0;

                Player.Instance.SetQTEAniSpeed(addSpeed);
            }
        }
    }

    float GetSpeedAdd()
    {
        float r = 0;
        // Returns addSpeed of the tier whose range holds clickNum; with tiers at 0, 3 and 6 taps,
        // 4 taps pick the 3-tap tier, and fewer taps than the first tier return 0.
        for(int i = 0; i < shouGans.Length; i++)
        {
            if(clickNum >= shouGans[i].clickNum && (i + 1 >= shouGans.Length || clickNum < shouGans[i + 1].clickNum))
            {
                r = shouGans[i].addSpeed;
                break;
            }
        }
        return r;
    }

    public void BeforeSetQte()
    {
        // Waits 0.6 seconds before the tapping phase starts.
        Tool.SetCoroutine(this, () =>
        {
            SetQte();
        }, 0.6f, true);
    }

    public void SetQte()
    {
        // Starting again while tapping is already running does nothing.
        if (beQTE) return;
        // Unpauses what the button phase paused, resets the QTE timers and clears the remaining
        // timed buttons before the tapping phase begins.
        TimeScale.SetPause(false);

        curQTETm = 0;
        beQTE = true;
        curQteStayTime = 0;

        curIntervalQTETm = 0;

        lastClickTm = Time.time;

        btnQte.SetActive(false);
        qteTips.SetActive(false);
        RemoveQteBtns();

        foreach (GameObject item in otherButton)
        {
            item.SetActive(true);
        }

        // Depth 10 with the HUD hidden leaves the speed lines and, after QTEDelayCountTime, the
        // sky tap area.
        UIStart.instance.UICamera.depth = 10;

        HideAllUI(true);

        if (Player.Instance) Player.Instance.SetQTEStart(true);

        DebugUtil.Info("开始QTE", true);

        gObjSpeedLine.SetActive(true);
        Tool.SetCoroutine(this, () =>
        {
            rtSky.gameObject.SetActive(true);
            // Before any chapter is passed the first QTE also starts its attack tutorial, once.
            if(DataManager.Instance.savePassChapterI < 0 && DataManager.Instance.isFirstQte)
            {
                DataManager.Instance.isFirstQte = false;
                DataManager.Instance.SetStartTeach(turorialQteAttack);
            }
        }, QTEDelayCountTime, true);
        
    }

    public void SetQte(bool isStart)
    {
        // Both phases hide the blood bar's middle image and release input.
        mBloodBar.imgMiddle.gameObject.SetActive(false);
        AllPressUp();//按键抬起
        if (isStart)
        {
            // Button phase: time pauses, the camera rises to depth 20, ChangeButton starts
            // spawning and the other buttons hide; false ends the tapping phase through SetQTEEnd.
            isQteFail = false;

            TimeScale.SetPause(true);

            UIStart.instance.UICamera.depth = 20;

            btnQte.SetActive(true);
            StartCoroutine(ChangeButton());
            qteTips.SetActive(true);

            foreach (GameObject item in otherButton)
            {
                item.SetActive(false);
            }

            curQteStayTime = qteStayTime;
        }
        else
        {
            SetQTEEnd();
        }
    }

    IEnumerator ChangeButton()
    {
        float lastTm = 0;
        // The loop runs in unscaled time, since the game is paused, until the latest StartTime has
        // passed or QTEFail sets isQteFail.
        float startTm = qteButtonTime.Max(q => q.StartTime);
        currentButton = new List<CurrentButton>();
        for (int i = 0; i < qteButtonTime.Length; i++)
        {
            qteButtonTime[i].id = i;
        }
        float beginTm = Time.unscaledTime;
        do
        {
            if(isQteFail)
            {
                break;
            }


            lastTm = Time.unscaledTime - beginTm;
            foreach (QTEButtonTime item in qteButtonTime)
            {
                // A button spawns once its window holds the elapsed time; the id check keeps each
                // one from spawning twice.
                if (item.StartTime <= lastTm && item.StartTime + item.ContinueTime >= lastTm)
                {
                    int count = currentButton.Where(q => q.id == item.id).Count();
                    if (count > 0)
                    {
                        continue;
                    }
                    bool isCan = true;
                    int t = 0;
                    float x = 0;
                    float y = 0;
                    do
                    {
                        // Each attempt t uses fixed seeds 2t and 2t+1, so attempt t always yields
                        // the same point inside the area inset by 54 units.
                        UnityEngine.Random.seed = t * 2;
                        x = UnityEngine.Random.Range(tfQteArea.localPosition.x - tfQteArea.sizeDelta.x / 2 + 54, tfQteArea.localPosition.x + tfQteArea.sizeDelta.x / 2 - 54);
                        UnityEngine.Random.seed = t * 2 + 1;
                        y = UnityEngine.Random.Range(tfQteArea.localPosition.y - tfQteArea.sizeDelta.y / 2 + 54, tfQteArea.localPosition.y + tfQteArea.sizeDelta.y / 2 - 54);
                        List<CurrentButton> unclickedButtons = currentButton.Where(q => q.hadClick == false).ToList();
                        {
                            // A point is kept only if it is at least 108 units from every
                            // unclicked button on both axes; with no unclicked buttons the first
                            // point is kept.
                            foreach (CurrentButton c in unclickedButtons)
                            {
                                isCan = false;
                                if (Mathf.Abs(c.x - x) < 108)
                                {
                                    break;
                                }
                                if (Mathf.Abs(c.y - y) < 108)
                                {
                                    break;
                                }
                                isCan = true;
                            }
                        }
                        t++;
                    } while (isCan == false && t < 300);
                    {
                        ButtonQTE b = Instantiate(Resources.Load<ButtonQTE>("UI/ButtonQTE"));
                        b.transform.SetParent(tfQteArea);
                        b.transform.localScale = new Vector3(1, 1, 1);
                        b.transform.localPosition = new Vector3(x, y, 0);
                        b.SetInit(item.id, item.StartTime, item.ContinueTime);
                        {
                            CurrentButton c = new CurrentButton();
                            c.id = item.id;
                            c.x = x;
                            c.y = y;
                            c.hadClick = false;
                            c.btnObj = b.gameObject;
                            currentButton.Add(c);

                            // During the first QTE before any chapter is passed, the first button
                            // starts tutorialQteBtn0 and the second is assigned to tutorialQteBtn1
                            // for SetQteBtn1.
                            if(DataManager.Instance.savePassChapterI < 0 && DataManager.Instance.isFirstQte)
                            {
                                if(currentButton.Count == 1)
                                {
                                    tutorialQteBtn0.TeachTF = b.transform;
                                    DataManager.Instance.SetStartTeach(tutorialQteBtn0);
                                }
                                else if (currentButton.Count == 2)
                                {
                                    tutorialQteBtn1.TeachTF = b.transform;
                                }
                            }
                        }
                    }                    
                }
            }
            // In that tutorial QTE, once two buttons exist the elapsed time is pushed past the end
            // so no more spawn.
            if(DataManager.Instance.savePassChapterI < 0 && DataManager.Instance.isFirstQte)
            {
                if(currentButton.Count == 2)
                {
                    lastTm = startTm + 1f;
                }
            }
            yield return null;
        } while (lastTm <= startTm);
    }

    public void QTEFail()
    {
        // Failing the button phase resumes time, removes the buttons, shows the fail marker and
        // stops ChangeButton through isQteFail.
        TimeScale.SetPause(false);
        btnQte.SetActive(false);
        RemoveQteBtns();
        qteTips.SetActive(false);
        qteFalseRect.gameObject.SetActive(true);

        foreach (GameObject item in otherButton)
        {
            item.SetActive(true);
        }
        isQteFail = true;
    }

    void RemoveQteBtns()
    {
        // Destroys every spawned button object, then empties the shared list.
        for(int i = 0; i < currentButton.Count; i++)
        {
            Destroy(currentButton[i].btnObj);
        }
        currentButton.Clear();
    }

    void UpdateQTERun()
    {
        if(beQTE)
        {
            // Counts in scaled time, so the tapping phase ends after QTETime seconds of play.
            curQTETm += Time.deltaTime;
            if (curQTETm >= QTETime)
            {
                SetQTEEnd();
            }

            CheckClickScreen();
        }
    }

    void CheckClickScreen()
    {
        // The tap hint shows after at least 3 seconds of tapping phase with no tap for 2 seconds,
        // unless a tutorial panel is open.
        if (Time.time - lastClickScreenTm >= 2 && curQTETm >= 3 && Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTutorial) == null)
        {
            qteClickTip.gameObject.SetActive(true);
        }
        else if(qteClickTip.gameObject.activeSelf)
        {
            qteClickTip.gameObject.SetActive(false);
        }
    }

    void SetQTEEnd()
    {
        // Ends the tapping phase: stops counting, tells the player, restores depth 2 and removes
        // the sky area, speed lines and hint.
        curQTETm = 0;
        beQTE = false;
        if(Player.Instance) Player.Instance.SetQTEStart(false);

        UIStart.instance.UICamera.depth = 2;

        DebugUtil.Info("结束QTE", true);
        rtSky.gameObject.SetActive(false);

        gObjSpeedLine.SetActive(false);
        qteClickTip.gameObject.SetActive(false);
    }

    public void HideAllUI(bool isHideAll)
    {
        if (isHideAll)
        {
            // Hiding releases input first and only touches active elements; showing turns on every
            // non-null element, including ones that were already off before the hide.
            AllPressUp();
            for (int i = 0; i < AllUI.Length; i++)
            {
                if (AllUI[i] != null  && AllUI[i].activeSelf)
                {
                    AllUI[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < AllUI.Length; i++)
            {
                if (AllUI[i] != null)
                {
                    AllUI[i].SetActive(true);
                }
            }
        }
    }

    public void BossAlarm()
    {
        StartCoroutine(StartBossAlarm());
    }

    IEnumerator StartBossAlarm()
    {
        // Turning the alarm off and on restarts it even when it is already showing; it hides after
        // 3 scaled seconds.
        bossAlarm.SetActive(false);
        bossAlarm.SetActive(true);
        yield return new WaitForSeconds(3);
        bossAlarm.SetActive(false);
    }

    void NoEnemy()
    {
        // The go marker is off once the run is won or lost.
        if(GameManager.Instance.gamestate == GameState.Win || GameManager.Instance.gamestate == GameState.Failed)
        {
            gObjGo.SetActive(false);
            return;
        }
        if(!gObjGo.activeInHierarchy)
        {
            // After 3 seconds without enemies the go marker appears; it hides as soon as enemies
            // return.
            if(LevelManger.Instance.LevelEnemys.Count == 0)
            {
                noEnemyTime += Time.deltaTime;
                if(noEnemyTime >= 3)
                {
                    gObjGo.SetActive(true);
                    noEnemyTime = 0;
                }
            }
            else
            {
                noEnemyTime = 0;
            }
        }
        else
        {
            if(LevelManger.Instance.LevelEnemys.Count > 0)
            {
                noEnemyTime = 0;
                gObjGo.SetActive(false);
            }
        }
    }

    public void BossName(EnemyType enemyType, float time, float hideTime)
    {
        // Boss intro: camera depth 20, the name backdrop fills at 2 per second, so about half a
        // second, then the boss name shows.
        UIStart.instance.UICamera.depth = 20;
        ginsengOn.SetActive(true);
        imgBackName.fillAmount = 0;
        foreach (GameObject item in monsterName)
        {
            item.SetActive(false);
        }
        StartCoroutine(BossNameProcess(enemyType, time, hideTime));
    }

    IEnumerator BossNameProcess(EnemyType enemyType, float time, float hideTime)
    {
        float speed = 2;
        while (imgBackName.fillAmount < 1)
        {
            imgBackName.fillAmount += Time.deltaTime * speed;
            yield return null;
        }
        // Each boss type shows its own name object; GeLuGeLaiMu shares entry 4 with
        // LandCloseEnemyBoss, and ZhuMu and SmallChuShou show none.
        switch (enemyType)
        {
            case EnemyType.BeiLiYa:
                monsterName[1].SetActive(true);
                break;
            case EnemyType.QiJieLa:
                monsterName[5].SetActive(true);
                break;
            case EnemyType.DiSiMeng:
                monsterName[2].SetActive(true);
                break;
            case EnemyType.BaErTang:
                monsterName[0].SetActive(true);
                break;
            case EnemyType.ZhuMu:
                break;
            case EnemyType.SmallChuShou:
                break;
            case EnemyType.GeErZanBoss:
                monsterName[3].SetActive(true);
                break;
            case EnemyType.LandCloseEnemyBoss:
                monsterName[4].SetActive(true);
                break;
            case EnemyType.GuiLianGuiBoss:
                monsterName[6].SetActive(true);
                break;
            case EnemyType.GeLuGeLaiMu:
                monsterName[4].SetActive(true);
                break;
        }
        // After hideTime the name hides and the music, HUD and camera depth come back.
        yield return new WaitForSeconds(hideTime);
        foreach (GameObject item in monsterName)
        {
            item.SetActive(false);
        }
        ginsengOn.SetActive(false);

        SoundManager.self.PlayBgAudioClip();
        HideAllUI(false);
        UIStart.instance.UICamera.depth = 2;
    }

    public void WinTips()
    {
        // The win tip shows for 2 seconds.
        objWinTips.SetActive(true);
        Tool.SetCoroutine(this, () =>
        {
            objWinTips.SetActive(false);
        }, 2f);
    }

    public void SetStruggleTip(bool isSet)
    {
        objStruggleTip.SetActive(isSet);
    }

    public void UpdateStruggle(float rate)
    {
        imgStruggleRate.fillAmount = rate;
    }

    public void SetShowWinEffect(bool isHideAll)
    {
        // One flag both hides the HUD and shows the win effect, or the reverse.
        HideAllUI(isHideAll);
        winEffectRect.gameObject.SetActive(isHideAll);
    }

    public void SetOrganActive(Action a)
    {
        // The game stays paused until OrganButtonClick runs the stored callback and resumes.
        this.activeOrgan = a;
        OrganRect.gameObject.SetActive(true);
        TimeScale.SetPause(true);
    }

    public void OrganButtonClick()
    {
        // Runs the callback from SetOrganActive, so that call must come first.
        activeOrgan();
        OrganRect.gameObject.SetActive(false);
        TimeScale.SetPause(false);
        AllPressUp();
    }

    void BackAoteman()
    {
        // Switches with the charge rule, which never blocks a return to the hero.
        SetChangePlayer(true);
    }

    void ChangeSkillImg()
    {
        if (!LevelManger.Instance.CurIsUsePet)
        {
            // Hero form: slot 1 shows only from level 3 and slot 2 shows the combined sprite for
            // the current pet when a pet is present.
            for (int i = 0; i < 2; i++)
            {
                imgSkill[i].sprite = DataManager.Instance.playerSkillSprite[DataManager.Instance.curPlayerI].normalSkillSprites[i];
            }
            if (DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level < 3)
            {
                objSkill[1].SetActive(false);
            }
            else
            {
                objSkill[1].SetActive(true);
            }
            if (isHasPet)
            {
                btnSkill3.gameObject.SetActive(true);
                imgSkill[2].sprite = DataManager.Instance.playerSkillSprite[DataManager.Instance.curPlayerI].petWithSkillSprite[DataManager.Instance.curPetI];
            }
            else
            {
                btnSkill3.gameObject.SetActive(false);
            }
        }
        else
        {
            // Pet form: the pet's two sprites, slot 1 always visible and slot 2 hidden.
            for (int i = 0; i < 2; i++)
            {
                imgSkill[i].sprite = DataManager.Instance.petSkillSprite[DataManager.Instance.curPetI].normalSkillSprites[i];
            }
            objSkill[1].SetActive(true);
            btnSkill3.gameObject.SetActive(false);
        }
    }

    void ReduceCD()
    {
        // Both cooldown arrays tick every frame whatever the form, so hero skills keep cooling
        // while the pet is out.
        for (int i = 0; i < 3; i++)
        {
            if(LevelManger.Instance.CurIsUsePet)
            {
                // The label shows whole seconds: 2.7 shows 2, and under 1 second it is blank
                // though the skill is still cooling.
                textSkillCD[i].text = (int)skillPetCD[i] != 0 ? ((int)skillPetCD[i]).ToString() : string.Empty;
            }
            else
            {
                textSkillCD[i].text = (int)skillCD[i] != 0 ? ((int)skillCD[i]).ToString() : string.Empty;
            }
            if (skillCD[i] <= 0)
            {
                skillCD[i] = 0;
            }
            else skillCD[i] -= Time.deltaTime;
            if (skillPetCD[i] <= 0)
            {
                skillPetCD[i] = 0;
            }
            else skillPetCD[i] -= Time.deltaTime;
        }
    }

    public string GetGoal()
    {
        string str = string.Empty;
        // A negative chapter index has no goals and gives an empty string.
        if(DataManager.Instance.selectChapterI < 0)
        {
            return str;
        }
        // Goal texts are joined in goal order with no separator between them.
        for (int i = 0; i < LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals.Length; i++)
        {
            switch (LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].chapterGoalType)
            {
                case ChapterGoalType.BossMutiple:
                    str += LanguageManager.instance.GetString("击败");
                    for (int j = 0; j < LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].enemyGoal.Length; j++)
                    {
                        str += LevelManger.Instance.EnemyName(LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].enemyGoal[j].enmeyType);
                    }
                    break;
                case ChapterGoalType.EnemyMutiple:
                    str += LanguageManager.instance.GetString("击杀");
                    for (int j = 0; j < LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].enemyGoal.Length; j++)
                    {
                        str = str + LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].enemyGoal[j].enemyMount + LanguageManager.instance.GetString("只") + LevelManger.Instance.EnemyName(LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].enemyGoal[j].enmeyType);
                    }
                    break;
                case ChapterGoalType.EnemyWaveMutiple:
                    str += string.Format(LanguageManager.instance.GetString("击杀{0}波怪物"), LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].waveMutiple);
                    break;
                case ChapterGoalType.EnemyKillCnt://消灭怪物数量
                    str += string.Format(LanguageManager.instance.GetString("消灭{0}只怪物"), LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].enemyKillCnt);
                    break;
                case ChapterGoalType.HpHave:
                    // hpSurplus is a fraction, so 0.5 is shown as 50 percent.
                    str += string.Format(LanguageManager.instance.GetString("通关血量不低于{0}%"), (int)(LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].hpSurplus * 100));
                    break;
                case ChapterGoalType.NoDead:
                    str += LanguageManager.instance.GetString("不复活情况下通关");
                    break;
                case ChapterGoalType.Revive:
                    str += string.Format(LanguageManager.instance.GetString("复活次数不超过{0}"), LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].reviveCount);
                    break;
                case ChapterGoalType.TimeLimit:
                    str += string.Format(LanguageManager.instance.GetString("{0}秒内通关"), (int)LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].limitTm);
                    break;
                case ChapterGoalType.Combo:
                    str += string.Format(LanguageManager.instance.GetString("连击数达到{0}"), LevelManger.Instance.levelInfors[DataManager.Instance.selectChapterI].levelGoals[i].comboCount);
                    break;
                case ChapterGoalType.Guard:
                    str += LanguageManager.instance.GetString("守卫飞船");
                    break;
                case ChapterGoalType.Rechive:
                    str += LanguageManager.instance.GetString("抵达终点");
                    break;
                default:
                    break;
            }
        }

        return str;
    }

    void UpdateTutorial()
    {
        // The first time enemies exist before the opening CG is passed, the attack tutorial starts
        // now or is deferred until the hero can be interrupted.
        if(LevelManger.Instance.LevelEnemys.Count > 0 && !isInAttack && !DataManager.Instance.isPassStartCG)
        {
            if (Player.Instance.isCanBeInterrupt())
            {
                DataManager.Instance.SetStartTeach(tutorialAttack);
            }
            else
            {
                isCheckAttack = true;
            }
            isInAttack = true;
        }
    }

    void CheckEndCG()
    {
        // In the opening CG the run ends after 5 kills by closing this panel, unless the player
        // chose to exit.
        if (isInAttack && LevelManger.Instance.curLevelEnemyKillCnt >= 5 && !DataManager.Instance.isPassStartCG && !isClickExit)
        {
            Singleton<UIManager>.mInstance.CloseUI(EnumUIType.GamePanel);
            LevelManger.Instance.isGameOver = true;
            return;
        }
    }

    public void SetSkill0Teach()
    {
        // Shows the first skill button and its tutorial now, or defers them to Update.
        if(Player.Instance.isCanBeInterrupt())
        {
            GetComponent<BtnControlGame>().btnSkill[0].gameObject.SetActive(true);
            DataManager.Instance.SetStartTeach(tutorialSkill0);
        }
        else
        {
            isCheckSkill0 = true;
        }
    }

    public void SetChangePetTeach()
    {
        // Only without an owned pet: the next summon keeps its charge and, through
        // isFirstChangePet, lasts without limit.
        if (!DataManager.Instance.isHavePet())
        {
            isCheckChangePet = false;
            isNoConsumeSwitchTime = true;
            isTeachChangePet = false;
            DataManager.Instance.isFirstChangePet = true;
            DataManager.Instance.SetStartTeach(tutorialChangePet);
        }
    }

    public void SetFreeRevive()
    {
        DataManager.Instance.SetStartTeach(tutorialFreeRevive);
    }

    public void SetQteBtn1()
    {
        DataManager.Instance.SetStartTeach(tutorialQteBtn1);
    }

    public void SetDogBite()
    {
    }

    public void SetGijielaSwallow()
    {
    }

    public void SetPetTime()
    {
        // The pet time tip shows only while the pet is out.
        if(LevelManger.Instance.CurIsUsePet)
        {
            Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTutorial);
            Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTutorial).GetComponent<PanelTutorial>().ShowTip(tutorialPetTime);
        }
    }

    public void SetTeach(TriggerTeachEnum teachEnum)
    {
        switch (teachEnum)
        {
            case TriggerTeachEnum.Climb:
                // Every taught case applies only while savePassChapterI is 0; climbing picks the
                // tutorial for the current control kind.
                if(DataManager.Instance.savePassChapterI != 0)
                {
                    return;
                }
                if (DataManager.Instance.controlKind == 0 || DataManager.Instance.controlKind == 1)
                {
                    DataManager.Instance.SetStartTeach(tutorialClimbForward);
                }
                else if (DataManager.Instance.controlKind == 2)
                {
                    DataManager.Instance.SetStartTeach(tutorialClimbCorss);
                }
                break;
            case TriggerTeachEnum.PetSkill:
                if (DataManager.Instance.savePassChapterI != 0)
                {
                    return;
                }
                if (Player.Instance.isCanBeInterrupt())
                {
                    SetPetSkillTeach();
                }
                else
                {
                    isCheckPetSkill = true;
                }
                break;
            case TriggerTeachEnum.ChangePet:
                if (DataManager.Instance.savePassChapterI != 0)
                {
                    return;
                }
                if (Player.Instance.isCanBeInterrupt())
                {
                    SetChangePetTeach();
                }
                else
                {
                    isCheckChangePet = true;
                }
                break;
            default:
                break;
        }
    }

    void SetPetSkillTeach()  
    {
        // Without an owned pet the tutorial lends pet slot 0, shows the pet skill button and
        // recomputes display and charges before the tutorial starts.
        if (!DataManager.Instance.isHavePet())
        {
            isCheckPetSkill = false;
            GetComponent<BtnControlGame>().btnSkill[2].gameObject.SetActive(true);
            if (DataManager.Instance.curPetI < 0)
            {
                DataManager.Instance.curPetI = 0;
            }
            isHasPet = true;
            UpdateDisplay();
            SetPetHead();
            InitChangePet();
            DataManager.Instance.SetStartTeach(tutorialPetSkill);
        }
    }

    public void SetOrganTip()
    {
        // Points a finger at the organ through tipInfoOrgan.
        DataManager.Instance.ShowFinger(tipInfoOrgan);
    }

    public void ChangePlayer(int i)
    {
    }

    public void Change2Pet(int petI)
    {
    }

    void UpdateDisplay2(int index, int level)
    {
        // Uses the given hero index and level; the name drops only the raw form of the fixed word.
        textHeroName.text = string.Format("{0}  " + LanguageManager.instance.GetString("等级") + ":{1}", ConfigData.Instance().roleConfigData[index][(int)DataManager.Instance._savePlayers[index].level].name.Replace("奥特曼", string.Empty), level);
        imgHeadAtm[0].sprite = spAoteman[index];
        imgHeadAtm[1].sprite = spAoteman[index];
        
        SetPetHead();

        if (!LevelManger.Instance.CurIsUsePet)
        {
            for (int i = 0; i < 2; i++)
            {
                imgSkill[i].sprite = DataManager.Instance.playerSkillSprite[DataManager.Instance.curPlayerI].normalSkillSprites[i];
            }
            if (level < 3)
            {
                objSkill[1].SetActive(false);
            }
            else
            {
                objSkill[1].SetActive(true);
            }
            if (isHasPet)
            {
                btnSkill3.gameObject.SetActive(true);
                imgSkill[2].sprite = DataManager.Instance.playerSkillSprite[DataManager.Instance.curPlayerI].petWithSkillSprite[DataManager.Instance.curPetI];
            }
            else
            {
                btnSkill3.gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                imgSkill[i].sprite = DataManager.Instance.petSkillSprite[DataManager.Instance.curPetI].normalSkillSprites[i];
            }
            objSkill[1].SetActive(true);
            btnSkill3.gameObject.SetActive(false);
        }
    }

    void SpecialDo()
    {
        // Up to and including the first chapter, an owned pet 0 is reset to level 1.
        if(DataManager.Instance.savePassChapterI <= 0)
        {
            if(DataManager.Instance._savePets[0].isHave)
            {
                DataManager.Instance._savePets[0].petLevel = 1;
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Going to the background pauses the game, but only if it is not already paused and the
        // pause button is visible.
        if(!TimeScale.GetCurIsPause())
        {
            if(pause)
            {
                if(btnPause.activeInHierarchy)
                {
                    PauseGame();
                }
            }
        }
    }

    public void ReviveVideo()
    {
        // Video revive is refused when today's count has reached its configured limit or this
        // chapter's flag is 0, with a tip saying which limit applies.
        if(DataManager.Instance.curReviveVideoCnt >= DataManager.Instance.ReviveVideoShowCntConfig || DataManager.Instance.chapterReviveVideoCnt[DataManager.Instance.selectChapterI] == 0)
        {
            if(DataManager.Instance.curReviveVideoCnt >= DataManager.Instance.ReviveVideoShowCntConfig)
            {
                DataManager.Instance.panelShowTips.ShowWordTips(LanguageManager.instance.GetString("DayCntNotEnough"));
            }
            else
            {
                DataManager.Instance.panelShowTips.ShowWordTips(LanguageManager.instance.GetString("ChapterCntNotEnough"));
            }
            return;
        }
        TimeScale.SetPause(true);
        // The video id is -101 minus the chapter, so chapter 3 uses -104; the game stays paused
        // until one of the two callbacks resumes it.
        bool isVideoPlay = DataManager.Instance.OnVideoGiftPackageClick(-101 - DataManager.Instance.selectChapterI, transform,() =>
        {
            HideAllUI(false);
            tfRevive.gameObject.SetActive(false);
            isRevive = true;
            Player.Instance.SetRelive();
            if (reviveTime < 3)
            {
                reviveTime++;
            }
            RefreshSkillCd();
            // A success raises the daily count, sets the chapter flag to 0 and saves both in
            // PlayerPrefs, so each chapter allows one video revive.
            DataManager.Instance.curReviveVideoCnt++;
            DataManager.Instance.chapterReviveVideoCnt[DataManager.Instance.selectChapterI] = 0;
            PlayerPrefs.SetInt("curReviveVideoCnt", DataManager.Instance.curReviveVideoCnt);
            PlayerPrefs.SetInt("chapter" + DataManager.Instance.selectChapterI.ToString() + "ReviveVideo", 0);
            TimeScale.SetPause(false);
        },() =>
        {
            TimeScale.SetPause(false);
        });
    }
}
