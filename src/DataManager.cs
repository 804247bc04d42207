/*
 * Keeps the player's saved progress in memory and mirrors it to PlayerPrefs: five character slots
 * with weapons and skills, four pets, five hallows, chapter stars, reward boxes and many one-off
 * flags. Awake must run first: it sizes the arrays, publishes the static Instance, loads, can
 * apply a developer unlock, writes everything back, reads server switches, hooks the item-change
 * event and loads the daily ad-video counters. Grants from purchases or rewards go through
 * AddGameItem, which passes them to Payment or to ChangeItemCount; ChangeItemCount edits the save
 * objects and then persists them with SetSaveData. The rest of the class computes combat power
 * from config tables, maps slot indices to ItemIdEnum values, drives tutorial fingers and ad-video
 * results, and fires month-card callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine.UI;

/// <summary>
/// Other code reaches this class through the static Instance. Most methods here also go through
/// Instance rather than this, so they act on whichever DataManager last ran Awake.
/// </summary>
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake before SetLoadData runs. AllUnLock and SetSaveData read Instance, so they
    /// depend on it already being set.
    /// </summary>
    [NonSerialized]
    public static DataManager Instance = null;
    /// <summary>
    /// Sets the length of chapterStars in Awake, so it also decides how many chapter{i}Stars keys
    /// are read and written. chapterReviveVideoCnt is sized separately at 30.
    /// </summary>
    public int ChapterMaxNum = 30;
    /// <summary>
    /// Loads as -1 when no save exists. AllUnLock sets it to ChapterMaxNum - 1, which is 29 with
    /// the default of 30.
    /// </summary>
    [NonSerialized]
    public ObscuredInt savePassChapterI;
    [NonSerialized]
    public ObscuredInt maxCombo;
    #region 全局解锁
    [NonSerialized]
    public ObscuredBool isPassStartCG;
    /// <summary>
    /// Unlike the other flags, this loads with a default of 1, so a fresh save starts true.
    /// AllUnLock clears it.
    /// </summary>
    [NonSerialized]
    public ObscuredBool isNoDead;
    /// <summary>
    /// isFirstHurt, isFirstQte, isFirstPetSkill and isFirstChangePet are not written by
    /// SetSaveData. They start true on every launch, and only AllUnLock in this class clears them.
    /// isTeachLevelUp, by contrast, is persisted.
    /// </summary>
    [NonSerialized]
    public bool isFirstHurt = true;
    [NonSerialized]
    public bool isFirstQte = true;
    [NonSerialized]
    public bool isFirstPetSkill = true;
    [NonSerialized]
    public bool isTeachLevelUp;
    [NonSerialized]
    public bool isFirstChangePet = true;
    [NonSerialized]
    public ObscuredBool isBeBite;
    [NonSerialized]
    public ObscuredBool isBeSwallow;
    [NonSerialized]
    public ObscuredBool isSetFatal;
    [NonSerialized]
    public ObscuredBool isOrganTip;
    [NonSerialized]
    public ObscuredBool isNoHpChangePet;
    [NonSerialized]
    public ObscuredBool isOpenChapter4;
    [NonSerialized]
    public ObscuredBool isBuyQuanJueSeLiBao;
    [NonSerialized]
    public ObscuredBool isTryUseBalailu;
    /// <summary>
    /// Without NonSerialized, Unity serializes this field. SetLoadData in Awake still overwrites
    /// whatever value the scene holds.
    /// </summary>
    public ObscuredBool isBuyOnePercent;
    #endregion
    /// <summary>
    /// Five entries, each persisted as its own isPlaySkill2{i} key holding 1 or 0.
    /// </summary>
    [NonSerialized]
    public bool[] isPlaySkill2 = new bool[5];
    /// <summary>
    /// Stays null until Awake allocates ChapterMaxNum entries. SetLoadData and SetSaveData loop
    /// over it, so both need Awake to have run first.
    /// </summary>
    [NonSerialized]
    public int[] chapterStars;
    /// <summary>
    /// One instance per character index 0..4. weaponI chooses the equipped saveWeapons entry.
    /// GetPower uses it both to index saveWeapons and inside the equipConfigData index, so it must
    /// stay between 0 and 2.
    /// </summary>
    [System.Serializable]
    public class SavePlayer
    {
        /// <summary>
        /// Loads as 1 when absent and is used directly as the level index into roleConfigData in
        /// GetPower.
        /// </summary>
        public ObscuredInt level;
        public ObscuredInt stageI;
        public bool isHave;
        public bool isUse;
        /// <summary>
        /// The three entries start null. SetLoadData creates them, and SetSaveData and GetPower
        /// dereference them, so the load must come first.
        /// </summary>
        public WeaponProperty[] saveWeapons = new WeaponProperty[3];
        /// <summary>
        /// Six skill levels per character, matching the stride of 6 in GetSkillDamageId. GetPower
        /// counts only the first three.
        /// </summary>
        public SkillProperty[] saveSkills = new SkillProperty[6];
        public ObscuredInt weaponI;
        public ObscuredInt petI;
    }
    /// <summary>
    /// Awake creates the five SavePlayer objects before loading. Pet and hallow entries are instead
    /// created inside SetLoadData when they are still null.
    /// </summary>
    [NonSerialized]
    public SavePlayer[] _savePlayers = new SavePlayer[5];

    [System.Serializable]
    public class WeaponProperty
    {
        /// <summary>
        /// weaponId is neither saved nor loaded by this class; only level, stage, ownership and
        /// isTempUse are persisted.
        /// </summary>
        public ObscuredInt weaponId;
        public ObscuredInt weaponLevel;
        /// <summary>
        /// Loads as 1 when absent. For slot 0, GetWeaponItemId recognises stages 1, 2 and 3, and
        /// ChangeItemCount sets stages in that range.
        /// </summary>
        public ObscuredInt weaponStageI;
        public ObscuredBool isHave;
        public ObscuredBool isTempUse;
    }
    [System.Serializable]
    public class PetProperty
    {
        public ObscuredInt petLevel;
        public ObscuredInt petStageI;
        public ObscuredBool isHave;
        public ObscuredBool isTempUse;
        /// <summary>
        /// Three skill levels per pet, matching the stride of 3 in GetPetSkillDamageId. Each level
        /// is persisted as SavePetI{i}SaveSkillI{j}Level with a default of 1.
        /// </summary>
        public SkillProperty[] saveSkills = new SkillProperty[3];
    }
    [System.Serializable]
    public class HallowProperty
    {
        public ObscuredInt hallowLevel;
        public ObscuredBool isHave;
        public ObscuredBool isTempUse;
    }

    public class SkillProperty
    {
        public ObscuredInt skillLevel;
    }
    [NonSerialized]
    public PetProperty[] _savePets = new PetProperty[4];
    [NonSerialized]
    public HallowProperty[] _saveHallows = new HallowProperty[5];

    public int curPlayerI;
    /// <summary>
    /// -1 means no pet is selected. Awake sets 0 when pet 0 is owned. SetSaveData asks LevelManger
    /// for a pet while this is still negative and some pet is owned.
    /// </summary>
    public int curPetI = -1;
    public int selectPlanetI;
    public int selectChapterI = -1;
    public int curSelectPlane;
    /// <summary>
    /// Static and shared across instances. GetPower writes one rounded power value per character
    /// index 0..4.
    /// </summary>
    public static int[] fighterPower = new int[5];

    public GameObject xueHun;
    public GameObject BiontHpObj;
    public GameObject CoinObj;
    public GameObject timeReduceObj;

    /// <summary>
    /// Cleared again in Awake on each load.
    /// </summary>
    [NonSerialized]
    public bool hadPassChapter = false;

    #region UI飘字相关

    public PanelShowTips panelShowTips;
    public Pool UIPool;
    public GameObject getHurtPrefab;
    public GameObject damagePrefab;
    public GameObject critPrefab;

    public GameObject TipsPrefab;

    public GameObject HpAddPrefab;

    public GameObject upTips;

    public Color hurtColor;

    public Color normalColor;

    [NonSerialized]
    public bool isCanSetPetTip;

    #endregion
    [NonSerialized]
    public bool isShowSecondSure = true;
    [NonSerialized]
    public int controlKind;
    [NonSerialized]
    public int curReviveNum;
    [NonSerialized]
    public float gameStartTm;
    [NonSerialized]
    public float passGameUseTime;
    [NonSerialized]
    public int coinsGetInGame;

    public int lastSelectRole;
    public int lastSelectPet;

    [NonSerialized]
    public bool[] receiveBox;

    /// <summary>
    /// These three flags are persisted by SetSaveData. In ChangeItemCount, item 7 sets isVipzz,
    /// item 8 sets isVipby and item 37 sets hasCharge.
    /// </summary>
    [NonSerialized]
    public bool isVipby;//是不是辅助玩具
    [NonSerialized]
    public bool isVipzz;//是不是攻击玩偶
    [NonSerialized]
    public bool hasCharge;//是不是月卡玩家

    //商城宠物棕色包---点击查看解锁条件
    public bool isAllPetBuy;

    public PetConditionUnlock[] petConditionUnlock;

    public PetConditionUnlock GetPetConditionUnlock(int id)
    {
        return null;
    }

    [System.Serializable]
    public class PetConditionUnlock
    {
        public int id;
        public int unlockLevel;
        public int unlockDiamondNum;
    }

    public RoleSkillSprite[] playerSkillSprite;
    public RoleSkillSprite[] petSkillSprite;

    [System.Serializable]
    public class BuffEffect
    {
        public AttackBuff attackBuff;
        [VisibilityWithEnum("attackBuff", false, (int)AttackBuff.Frozen,6)]
        public GameObject effect;
        [VisibilityWithEnum("attackBuff", false, (int)AttackBuff.Frozen)]
        public float debuffTm;
        [VisibilityWithEnum("attackBuff", true, (int)AttackBuff.PoisonSion, (int)AttackBuff.VigourSion)]
        public float intervalTm;
        [VisibilityWithEnum("attackBuff", true, (int)AttackBuff.PoisonSion, (int)AttackBuff.VigourSion,4,5)]
        public float numBase;
        [VisibilityWithEnum("attackBuff", true, (int)AttackBuff.PoisonSion, (int)AttackBuff.VigourSion,4, 5)]
        public float numAddWithLevel;
    }
    /// <summary>
    /// getDebuffEffects searches these entries by biontType, and the first matching entry wins.
    /// </summary>
    [System.Serializable]
    public class BiontBuffNum
    {
        public BiontType biontType;
        public BuffEffect[] BuffEffects;
    }

    public BiontBuffNum[] BiontDebuffNums;

    /// <summary>
    /// Together with the flags below, these are filled by InitServerData from server parameters, or
    /// forced to fixed values when the general switch is off.
    /// </summary>
    [NonSerialized]
    public bool ShowBtUI;
    [NonSerialized]
    public bool isCGGift;
    [NonSerialized]
    public bool isOneRoleGift;
    [NonSerialized]
    public bool isTwoRoleChoose;
    [NonSerialized]
    public bool isCanChapterBuy;
    [NonSerialized]
    public bool isTwoPetGift;
    [NonSerialized]
    public bool isThreePetChoose;
    [NonSerialized]
    public bool isFourRoleGift;
    [NonSerialized]
    public bool isShowOnePercent;
    [NonSerialized]
    public bool isShopShowOnePercent;
    [NonSerialized]
    public bool isShowSecondPopup;
    [NonSerialized]
    public bool isStopEnterMobileBack;
    [NonSerialized]
    public bool isjsGiftShowNewImage;

    /// <summary>
    /// Master switch read from the server param "GeneralControl", default false. When it is false,
    /// InitServerData ignores the individual gift parameters.
    /// </summary>
    [NonSerialized]
    public bool GeneralControl;
    /// <summary>
    /// Serialized, but InitServerData overwrites it in Awake based on channel ID and card type.
    /// </summary>
    public bool versionNumberPop;
    [NonSerialized]
    public bool loginChannelSuccess;

    /// <summary>
    /// Queried from the payment SDK on every access rather than cached. InitServerData checks it
    /// last, so it can force ShowBtUI off.
    /// </summary>
    public bool IsSpecialUser
    {
        get
        {
            return LPayment.Instance.paySDK.IsSpecialUser;
        }
    }
    [NonSerialized]
    public bool isShowOnLine;
    int hurtEffectCount;
    public int HurtEffectCount
    {
        get
        {
            return hurtEffectCount;
        }

        set
        {
            hurtEffectCount = value;
        }
    }

    [System.Serializable]
    public class HurtEffect
    {
        public HurtEffectType hurtEffectType;
        public GameObject[] effects;
    }

    public HurtEffect[] hurtEffects;
    [System.Serializable]
    public class HitAudioClip
    {
        public PlayerHitAudioClip hitACType;
        public AudioClip hitAC;
    }

    public HitAudioClip[] HitAudioClips;

    /// <summary>
    /// ShowFinger instantiates this prefab and calls GetComponent&lt;FingerTip&gt;() on the clone,
    /// so the prefab must carry a FingerTip.
    /// </summary>
    public GameObject teachFinger;
    /// <summary>
    /// Holds only the most recent finger. A second ShowFinger replaces the reference, so HideFinger
    /// and the delayed hide reach only the latest clone.
    /// </summary>
    GameObject fingerClone;
    /// <summary>
    /// CallMonthDel invokes at most one of these three events, checking monthDel first, then
    /// monthDelForGold, then monthDelForDiamond.
    /// </summary>
    public delegate void MonthDel();
    public event MonthDel monthDel;
    public event MonthDel monthDelForGold;
    public event MonthDel monthDelForDiamond;

    [NonSerialized]
    public bool isHideMonth = false;
    /// <summary>
    /// Written only from OnVideoGiftPackageClick: in the editor branch, or inside the ad SDK's
    /// result callback.
    /// </summary>
    bool isLookSuccess;

    /// <summary>
    /// The order matters here. The arrays must exist before SetLoadData loops over them. Instance
    /// must be set before AllUnLock and SetSaveData read it. SetLoadData must create the pet and
    /// hallow objects before anything dereferences them.
    /// </summary>
    private void Awake()
    {
        chapterStars = new int[ChapterMaxNum];
        receiveBox = new bool[6];

        for (int i = 0; i < _savePlayers.Length; i++)
        {
            _savePlayers[i] = new SavePlayer();
        }
        Instance = this;
        SetLoadData();
        hadPassChapter = false;
        // Developer switch from InitSet. It unlocks through the last chapter, and the SetSaveData
        // call below persists that state.
        if (InitSet.instance.isPassAllChapter)
        {//开发者关卡
            AllUnLock(ChapterMaxNum - 1);
        }
        // Writing straight back after loading stores every key, including the values forced during
        // load, such as character 0 and weapon slot 0 being owned.
        SetSaveData();
        // _savePets[0] is non-null here because SetLoadData created it.
        if (_savePets[0].isHave)
        {
            Instance.curPetI = 0;
        }

        InitServerData();

        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the device screen from dimming while
        // the game runs.
        Screen.sleepTimeout = -1;
        // Routes every LItemCountChangeEvent through ItemChangedEvent for the life of the app.
        RegisterItemCountChanged(ItemChangedEvent);

        //广告新的投放模式
        GetAdvertisementInfo();//初始化读取相关的记录信息（不受版本影响）
        // Creates an ad host object only when no IMOAds component exists in the loaded scenes.
        if (FindObjectOfType<IMO.IMOAds>() == null)
        {
            GameObject IMOGameObjectForLife = new GameObject("Singletons");
            IMOGameObjectForLife.AddComponent<IMO.IMOAds>();
            Instantiate(IMOGameObjectForLife);
        }
    }

    /// <summary>
    /// Parses gift configs once. LoadGiftConfig uses Dictionary.Add, which throws ArgumentException
    /// on a key that is already present, so it must not run twice on one instance.
    /// </summary>
    void Start()
    {
        LoadGiftConfig();
        
    }
    // Scene that leaving a chapter loads: every chapter goes back through "Clear", which
    // PanelLoading turns into GameState.ChooseRole for the role select that follows.
    public string chapterIdToDesName(int chapterId)
    {
        return "Clear";
    }

    /// <summary>
    /// 开发者人物解锁
    /// </summary>
    /// <param name="appointChapter"></param>
    public void AllUnLock(int appointChapter)
    {
        savePassChapterI = appointChapter;
        isPassStartCG = true;
        isNoDead = false;
        isFirstHurt = false;
        isFirstQte = false;
        isFirstPetSkill = false;
        isTeachLevelUp = true;
        isFirstChangePet = false;
        isBeBite = true;
        isBeSwallow = true;
        isSetFatal = true;
        isOrganTip = true;
        isNoHpChangePet = true;
        isOpenChapter4 = true;
        isTryUseBalailu = false;
        isBuyOnePercent = false;
        Instance.controlKind = 1;
        Instance.curPetI = 0;
        if (!_savePets[0].isHave)
        {
            _savePets[0].isHave = true;
        }
    }

    /// <summary>
    /// Each value goes under a composed key; character 2, weapon slot 1, level becomes
    /// "Player2SaveWeaponI1Level". Booleans are stored as 1 or 0. Every slot object must be
    /// non-null, so SetLoadData must have run before this.
    /// </summary>
    public void SetSaveData()
    {
        for (int i = 0; i < _savePlayers.Length; i++)
        {
            PlayerPrefs.SetInt("Player" + i + "Level", _savePlayers[i].level);
            PlayerPrefs.SetInt("Player" + i + "Stage", _savePlayers[i].stageI);
            PlayerPrefs.SetInt("Player" + i + "IsHave", _savePlayers[i].isHave ? 1 : 0);
            PlayerPrefs.SetInt("Player" + i + "IsUse", _savePlayers[i].isUse ? 1 : 0);
            for (int j = 0; j < _savePlayers[i].saveWeapons.Length; j++)
            {
                PlayerPrefs.SetInt("Player" + i + "SaveWeaponI" + j + "Level", _savePlayers[i].saveWeapons[j].weaponLevel);
                PlayerPrefs.SetInt("Player" + i + "SaveWeaponI" + j + "StageI", _savePlayers[i].saveWeapons[j].weaponStageI);
                PlayerPrefs.SetInt("Player" + i + "SaveWeaponI" + j + "IsHave", _savePlayers[i].saveWeapons[j].isHave ? 1 : 0);
                PlayerPrefs.SetInt("Player" + i + "SaveWeaponI" + j + "isTempUse", _savePlayers[i].saveWeapons[j].isTempUse ? 1 : 0);
            }
            for (int j = 0; j < _savePlayers[i].saveSkills.Length; j++)
            {
                PlayerPrefs.SetInt("Player" + i + "SaveSkillI" + j + "Level", _savePlayers[i].saveSkills[j].skillLevel);
            }
            PlayerPrefs.SetInt("Player" + i + "WeaponI", _savePlayers[i].weaponI);
            PlayerPrefs.SetInt("Player" + i + "PetI", _savePlayers[i].petI);
        }
        for (int i = 0; i < _savePets.Length; i++)
        {
            PlayerPrefs.SetInt("SavePetI" + i + "Level", _savePets[i].petLevel);
            PlayerPrefs.SetInt("SavePetI" + i + "StageI", _savePets[i].petStageI);
            PlayerPrefs.SetInt("SavePetI" + i + "IsHave", _savePets[i].isHave ? 1 : 0);
            PlayerPrefs.SetInt("SavePetI" + i + "isTempUse", _savePets[i].isTempUse ? 1 : 0);
            for (int j = 0; j < _savePets[i].saveSkills.Length; j++)
            {
                PlayerPrefs.SetInt("SavePetI" + i + "SaveSkillI" + j + "Level", _savePets[i].saveSkills[j].skillLevel);
            }
        }
        for (int i = 0; i < _saveHallows.Length; i++)
        {
            PlayerPrefs.SetInt("SaveHallowI" + i + "Level", _saveHallows[i].hallowLevel);
            PlayerPrefs.SetInt("SaveHallowI" + i + "IsHave", _saveHallows[i].isHave ? 1 : 0);
            PlayerPrefs.SetInt("SaveHallowI" + i + "isTempUse", _saveHallows[i].isTempUse ? 1 : 0);
        }
        for (int i = 0; i < chapterStars.Length; i++)
        {
            PlayerPrefs.SetInt("chapter" + i + "Stars", chapterStars[i]);
        }
        for (int i = 0; i < receiveBox.Length; i++)
        {
            PlayerPrefs.SetInt("receive" + i + "Box", receiveBox[i] ? 1 : 0);
        }
        PlayerPrefs.SetInt("savePassChapterI", savePassChapterI);
        PlayerPrefs.SetInt("controlKind", controlKind);
        PlayerPrefs.SetInt("isPassStartCG", isPassStartCG ? 1 : 0);
        PlayerPrefs.SetInt("isNoDead", isNoDead ? 1 : 0);
        PlayerPrefs.SetInt("isVipby", isVipby ? 1 : 0);
        PlayerPrefs.SetInt("isVipzz", isVipzz ? 1 : 0);
        PlayerPrefs.SetInt("hasCharge", hasCharge ? 1 : 0);
        PlayerPrefs.SetInt("isBeBite", isBeBite ? 1 : 0);
        PlayerPrefs.SetInt("isBeSwallow", isBeSwallow ? 1 : 0);
        PlayerPrefs.SetInt("isSetFatal", isSetFatal ? 1 : 0);
        PlayerPrefs.SetInt("isOrganTip", isOrganTip ? 1 : 0);
        PlayerPrefs.SetInt("isNoHpChangePet", isNoHpChangePet ? 1 : 0);
        PlayerPrefs.SetInt("isOpenChapter4", isOpenChapter4 ? 1 : 0);
        PlayerPrefs.SetInt("isBuyQuanJueSeLiBao", isBuyQuanJueSeLiBao ? 1 : 0);
        PlayerPrefs.SetInt("isTryUseBalailu", isTryUseBalailu ? 1 : 0);
        PlayerPrefs.SetInt("isBuyOnePercent", isBuyOnePercent ? 1 : 0);
        PlayerPrefs.SetInt("isTeachLevelUp",isTeachLevelUp?1:0);
        PlayerPrefs.SetInt("isAllPetBuy",isAllPetBuy?1:0);
        for (int i = 0; i < isPlaySkill2.Length; i++)
        {
            PlayerPrefs.SetInt("isPlaySkill2" + i, isPlaySkill2[i] ? 1 : 0);
        }

        // This runs on every save, not just at startup. Once some pet is owned, a negative curPetI
        // is replaced by LevelManger's last-selected pet.
        if (Instance.curPetI < 0 && LevelManger.Instance != null && isHavePet())
            Instance.curPetI = LevelManger.Instance.SelectLastPet();
    }

    /// <summary>
    /// Defaults when a key is missing: levels, stages and skill levels are 1; ownership and most
    /// flags are 0; savePassChapterI is -1; isNoDead is 1. On a fresh install, every character is
    /// level 1 and only character 0 is owned.
    /// </summary>
    public void SetLoadData()
    {
        for (int i = 0; i < _savePlayers.Length; i++)
        {
            _savePlayers[i].level = PlayerPrefs.GetInt("Player" + i + "Level", 1);
            _savePlayers[i].stageI = PlayerPrefs.GetInt("Player" + i + "Stage", 1);
            _savePlayers[i].isHave = PlayerPrefs.GetInt("Player" + i + "IsHave") == 1;
            _savePlayers[i].isUse = PlayerPrefs.GetInt("Player" + i + "IsUse", 0) == 1;
            for (int j = 0; j < _savePlayers[i].saveWeapons.Length; j++)
            {
                if (_savePlayers[i].saveWeapons[j] == null)
                    _savePlayers[i].saveWeapons[j] = new WeaponProperty();
                _savePlayers[i].saveWeapons[j].weaponLevel = PlayerPrefs.GetInt("Player" + i + "SaveWeaponI" + j + "Level", 1);
                _savePlayers[i].saveWeapons[j].weaponStageI = PlayerPrefs.GetInt("Player" + i + "SaveWeaponI" + j + "StageI", 1);
                // Weapon slot 0 is always owned, whatever value is stored under its IsHave key.
                if (j == 0)
                {
                    _savePlayers[i].saveWeapons[j].isHave = true;
                }
                else
                {
                    _savePlayers[i].saveWeapons[j].isHave = PlayerPrefs.GetInt("Player" + i + "SaveWeaponI" + j + "IsHave") == 1;
                }
                _savePlayers[i].saveWeapons[j].isTempUse = PlayerPrefs.GetInt("Player" + i + "SaveWeaponI" + j + "isTempUse") == 1;
            }
            for (int j = 0; j < _savePlayers[i].saveSkills.Length; j++)
            {
                if (_savePlayers[i].saveSkills[j] == null)
                    _savePlayers[i].saveSkills[j] = new SkillProperty();
                _savePlayers[i].saveSkills[j].skillLevel = PlayerPrefs.GetInt("Player" + i + "SaveSkillI" + j + "Level", 1);
            }
            _savePlayers[i].weaponI = PlayerPrefs.GetInt("Player" + i + "WeaponI");
            _savePlayers[i].petI = PlayerPrefs.GetInt("Player" + i + "PetI");
        }
        for (int i = 0; i < _savePets.Length; i++)
        {
            if (_savePets[i] == null)
                _savePets[i] = new PetProperty();
            _savePets[i].petLevel = PlayerPrefs.GetInt("SavePetI" + i + "Level", 1);
            _savePets[i].petStageI = PlayerPrefs.GetInt("SavePetI" + i + "StageI", 1);
            _savePets[i].isHave = PlayerPrefs.GetInt("SavePetI" + i + "IsHave") == 1;
            _savePets[i].isTempUse = PlayerPrefs.GetInt("SavePetI" + i + "isTempUse") == 1;
            for (int j = 0; j < _savePets[i].saveSkills.Length; j++)
            {
                if (_savePets[i].saveSkills[j] == null)
                    _savePets[i].saveSkills[j] = new SkillProperty();
                _savePets[i].saveSkills[j].skillLevel = PlayerPrefs.GetInt("SavePetI" + i + "SaveSkillI" + j + "Level", 1);
            }
        }
        for (int i = 0; i < _saveHallows.Length; i++)
        {
            if (_saveHallows[i] == null)
                _saveHallows[i] = new HallowProperty();
            _saveHallows[i].hallowLevel = PlayerPrefs.GetInt("SaveHallowI" + i + "Level", 1);
            _saveHallows[i].isHave = PlayerPrefs.GetInt("SaveHallowI" + i + "IsHave") == 1;
            _saveHallows[i].isTempUse = PlayerPrefs.GetInt("SaveHallowI" + i + "isTempUse") == 1;
        }
        for (int i = 0; i < chapterStars.Length; i++)
        {
            // The fallback is the current array value, which is 0 right after Awake allocates the
            // array.
            chapterStars[i] = PlayerPrefs.GetInt("chapter" + i + "Stars", chapterStars[i]);
        }
        for (int i = 0; i < receiveBox.Length; i++)
        {
            receiveBox[i] = PlayerPrefs.GetInt("receive" + i + "Box", 0) == 1 ? true : false;
        }
        // Character 0 is always owned after a load, even if its stored flag is 0.
        if (!_savePlayers[0].isHave)
        {
            _savePlayers[0].isHave = true;
        }
        savePassChapterI = PlayerPrefs.GetInt("savePassChapterI", -1);
        controlKind = PlayerPrefs.GetInt("controlKind", 0);
        isPassStartCG = PlayerPrefs.GetInt("isPassStartCG", 0) == 1 ? true : false;
        isNoDead = PlayerPrefs.GetInt("isNoDead", 1) == 1 ? true : false;
        isVipby = PlayerPrefs.GetInt("isVipby", 0) == 1 ? true : false;
        isVipzz = PlayerPrefs.GetInt("isVipzz", 0) == 1 ? true : false;
        hasCharge = PlayerPrefs.GetInt("hasCharge", 0) == 1 ? true : false;
        isBeBite = PlayerPrefs.GetInt("isBeBite", 0) == 1 ? true : false;
        isBeSwallow = PlayerPrefs.GetInt("isBeSwallow", 0) == 1 ? true : false;
        isSetFatal = PlayerPrefs.GetInt("isSetFatal", 0) == 1 ? true : false;
        isOrganTip = PlayerPrefs.GetInt("isOrganTip", 0) == 1 ? true : false;
        isNoHpChangePet = PlayerPrefs.GetInt("isNoHpChangePet", 0) == 1 ? true : false;
        isOpenChapter4 = PlayerPrefs.GetInt("isOpenChapter4", 0) == 1 ? true : false;
        isBuyQuanJueSeLiBao = PlayerPrefs.GetInt("isBuyQuanJueSeLiBao", 0) == 1 ? true : false;
        isTryUseBalailu = PlayerPrefs.GetInt("isTryUseBalailu", 0) == 1 ? true : false;
        isBuyOnePercent = PlayerPrefs.GetInt("isBuyOnePercent", 0) == 1 ? true : false;
        isAllPetBuy = PlayerPrefs.GetInt("isAllPetBuy",0)==1?true:false;
        isTeachLevelUp = PlayerPrefs.GetInt("isTeachLevelUp",0)==1?true:false;//未引导则为false
        for (int i = 0; i < isPlaySkill2.Length; i++)
        {
            isPlaySkill2[i] = PlayerPrefs.GetInt("isPlaySkill2" + i, 0) == 1 ? true : false;
        }
    }

    /// <summary>
    /// Sums the stats of owned pets first. Then, for each of the five characters, it combines hero
    /// stats with the summed percentage bonuses of owned hallows and the equipped weapon's flat
    /// additions. Config rows are looked up for every character index, owned or not, using the
    /// saved level, stage and weapon index.
    /// </summary>
    public void GetPower()
    {
        int pL = 0;
        int pY = 0;
        double petPower = 0;
        for (int i = 0; i < Instance._savePets.Length; i++)
        {
            if (Instance._savePets[i].isHave)
            {
                Pet_Data petData = ConfigData.Instance().petConfigData[i][Instance._savePets[i].petLevel];
                pL += petData.atk;
                pY += petData.life;
                // Each owned pet adds life*0.6 + atk*4 + atk*4*(1+critDamage)*critRate + petBasic.
                // Only a tenth of the total reaches each character, through petPower / 10 below.
                petPower += petData.life * 0.6 + petData.atk * 4 + petData.atk * 4 * (1 + petData.critDamage) * petData.critRate + petData.petBasic;
            }
        }
        for (int i = 0; i < fighterPower.Length; i++)
        {
            float hA = 0, hCD = 0, hCR = 0, hD = 0;
            Hero_Data heroData = ConfigData.Instance().roleConfigData[i][Instance._savePlayers[i].level];
            for (int j = 0; j < Instance._saveHallows.Length; j++)
            {
                if (Instance._saveHallows[j].isHave)
                {
                    HallowData hallowData = ConfigData.Instance().hallowConfigData[j][Instance._saveHallows[j].hallowLevel];
                    hA += hallowData.atkAddPercent;
                    hCD += hallowData.critDamageAddPercent;
                    hCR += hallowData.critRateAddPercent;
                    hD += hallowData.dodgeRateAddPercent;
                }
            }
            // The outer index is character*3 + weaponI, so character 2 with weapon 1 reads entry
            // 7. That row is then indexed by the weapon's stage and then its level.
            Equip_Data equipData = ConfigData.Instance().equipConfigData[i * 3 + Instance._savePlayers[i].weaponI][Instance._savePlayers[i].saveWeapons[Instance._savePlayers[i].weaponI].weaponStageI][Instance._savePlayers[i].saveWeapons[Instance._savePlayers[i].weaponI].weaponLevel];
            // Pet atk enters at one tenth. For example, hero atk 100, hallow bonus 0.1, weapon +20
            // and pet atk total 50 give 100*1.1 + 20 + 5 = 135.
            double atk = heroData.atk * (1 + hA) + equipData.atkAdd + pL / 10d;
            double life = heroData.life * (1 + hA) + equipData.lifeAdd + pY / 10d;
            double critRate = heroData.critRate * (1 + hCR) + equipData.critRateAdd;
            double critDamage = heroData.critDamage * (1 + hCD) + equipData.critDamageAdd;
            double dodgeRate = heroData.dodgeRate * (1 + hD) + equipData.dodgeRateAdd;
            // Only the first three of the six skill levels count. A fresh save, with each level at
            // 1, gives 3.
            double skillPower = (int)Instance._savePlayers[i].saveSkills[0].skillLevel + (int)Instance._savePlayers[i].saveSkills[1].skillLevel + (int)Instance._savePlayers[i].saveSkills[2].skillLevel;
            // Worked example: life 1000, atk 135, critDamage 0.5, critRate 0.1, dodgeRate 0.05,
            // skillPower 3 and no pets give 600 + 540 + 81 + 25 + 40.5 = 1286.5. Math.Round rounds
            // midpoints to even, so the stored value is 1286.
            fighterPower[i] = (int)Math.Round(life * 0.6 + atk * 4 + atk * 4 * (1 + critDamage) * critRate + dodgeRate * 500 + skillPower * atk / 10 + petPower / 10);
        }
    }

    public void updateGameSaveData(ItemType type, int num)
    {

        SetSaveData();

    }

    #region Tool

    /// <summary>
    /// Maps character indexes 0 to 4; any other id falls back to the index-0 value.
    /// </summary>
    public ItemIdEnum GetPlayerItemId(int id)
    {
        ItemIdEnum tempItemEnum = ItemIdEnum.DiJia;
        switch (id)
        {
            case 0:
                tempItemEnum = ItemIdEnum.DiJia;
                break;
            case 1:
                tempItemEnum = ItemIdEnum.SaiLuo;
                break;
            case 2:
                tempItemEnum = ItemIdEnum.AiKeSi;
                break;
            case 3:
                tempItemEnum = ItemIdEnum.AnYingAiKeSi;
                break;
            case 4:
                tempItemEnum = ItemIdEnum.HuangJinDiJia;
                break;
        }
        return tempItemEnum;
    }
    public ItemIdEnum GetPetItemId(int id)
    {
        ItemIdEnum tempItemEnum = ItemIdEnum.DianZiGeMoLa;
        switch (id)
        {
            case 0:
                tempItemEnum = ItemIdEnum.DianZiGeMoLa;
                break;
            case 1:
                tempItemEnum = ItemIdEnum.ShengShouXiePaDun;
                break;
            case 2:
                tempItemEnum = ItemIdEnum.JiFengBaLaiLu;
                break;
            case 3:
                tempItemEnum = ItemIdEnum.ShiZiXingJiaLuMu;
                break;
        }
        return tempItemEnum;
    }

    /// <summary>
    /// For weapon slot 0, the result follows that character's saved stage 1, 2 or 3; character 1 at
    /// stage 2 gives YueGuangRen. Any weaponI other than 0 or 1 takes the last branch. A playerId
    /// outside 0..4, or a stage outside 1..3, returns the HuoZhiHun0 default.
    /// </summary>
    public ItemIdEnum GetWeaponItemId(int playerId, int weaponI)
    {
        ItemIdEnum tempItemEnum = ItemIdEnum.HuoZhiHun0;
        if (playerId == 0)
        {
            if (weaponI == 0)
            {

                if (Instance._savePlayers[0].saveWeapons[0].weaponStageI == 1)
                {
                    tempItemEnum = ItemIdEnum.HuoZhiHun0;
                }
                if (Instance._savePlayers[0].saveWeapons[0].weaponStageI == 2)
                {
                    tempItemEnum = ItemIdEnum.YanZhiHun0;
                }
                if (Instance._savePlayers[0].saveWeapons[0].weaponStageI == 3)
                {
                    tempItemEnum = ItemIdEnum.HongLianZhiHun0;
                }
            }
            else if (weaponI == 1)
            {
                tempItemEnum = ItemIdEnum.BingLeiPo;
            }
            else
            {
                tempItemEnum = ItemIdEnum.DaDiZhenNu;
            }
        }
        else if (playerId == 1)
        {
            if (weaponI == 0)
            {
                if (Instance._savePlayers[1].saveWeapons[0].weaponStageI == 1)
                {
                    tempItemEnum = ItemIdEnum.LiangYinRen;
                }
                if (Instance._savePlayers[1].saveWeapons[0].weaponStageI == 2)
                {
                    tempItemEnum = ItemIdEnum.YueGuangRen;
                }
                if (Instance._savePlayers[1].saveWeapons[0].weaponStageI == 3)
                {
                    tempItemEnum = ItemIdEnum.XinYueRen;
                }
            }
            else if (weaponI == 1)
            {
                tempItemEnum = ItemIdEnum.YaTeLanDiSiZhiRen;
            }
            else
            {
                tempItemEnum = ItemIdEnum.BingRenQianXun;
            }
        }
        else if (playerId == 2)
        {
            if (weaponI == 0)
            {
                if (Instance._savePlayers[2].saveWeapons[0].weaponStageI == 1)
                {
                    tempItemEnum = ItemIdEnum.PuTongGuangJian;
                }
                if (Instance._savePlayers[2].saveWeapons[0].weaponStageI == 2)
                {
                    tempItemEnum = ItemIdEnum.LeiGuangJian;
                }
                if (Instance._savePlayers[2].saveWeapons[0].weaponStageI == 3)
                {
                    tempItemEnum = ItemIdEnum.TianLeiShan;
                }
            }
            else if (weaponI == 1)
            {
                tempItemEnum = ItemIdEnum.LeiHuLiRen;
            }
            else
            {
                tempItemEnum = ItemIdEnum.ShenShengTianTang;
            }
        }
        else if (playerId == 3)
        {
            if (weaponI == 0)
            {
                if (Instance._savePlayers[3].saveWeapons[0].weaponStageI == 1)
                {
                    tempItemEnum = ItemIdEnum.OuBuGuangJian;
                }
                if (Instance._savePlayers[3].saveWeapons[0].weaponStageI == 2)
                {
                    tempItemEnum = ItemIdEnum.OuBuLeiGuang;
                }
                if (Instance._savePlayers[3].saveWeapons[0].weaponStageI == 3)
                {
                    tempItemEnum = ItemIdEnum.TianLeiChengJie;
                }
            }
            else if (weaponI == 1)
            {
                tempItemEnum = ItemIdEnum.HeiAnMoJian;
            }
            else
            {
                tempItemEnum = ItemIdEnum.OuBuShengJian;
            }
        }
        else if (playerId == 4)
        {
            if (weaponI == 0)
            {
                if (Instance._savePlayers[4].saveWeapons[0].weaponStageI == 1)
                {
                    tempItemEnum = ItemIdEnum.HuoZhiHun1;
                }
                if (Instance._savePlayers[4].saveWeapons[0].weaponStageI == 2)
                {
                    tempItemEnum = ItemIdEnum.YanZhiHun1;
                }
                if (Instance._savePlayers[4].saveWeapons[0].weaponStageI == 3)
                {
                    tempItemEnum = ItemIdEnum.HongLianZhiHun1;
                }
            }
            else if (weaponI == 1)
            {
                tempItemEnum = ItemIdEnum.GangTieZhiXin;
            }
            else
            {
                tempItemEnum = ItemIdEnum.ShanYaoHuangJinZhiLi;
            }
        }
        return tempItemEnum;
    }

    /// <summary>
    /// Indices 0..4 match the five _saveHallows slots; any other value returns the index-0 item.
    /// </summary>
    public ItemIdEnum GetHolyItemId(int holyI)
    {
        ItemIdEnum tempItemEnum = ItemIdEnum.YinHeHuoHua;
        if (holyI == 0)
        {
            tempItemEnum = ItemIdEnum.YinHeHuoHua;
        }
        else if (holyI == 1)
        {
            tempItemEnum = ItemIdEnum.MengBiYouSiQiXi;
        }
        else if (holyI == 2)
        {
            tempItemEnum = ItemIdEnum.TaiLuoHuiZhang;
        }
        else if (holyI == 3)
        {
            tempItemEnum = ItemIdEnum.HuoHuaLengJing;
        }
        else if (holyI == 4)
        {
            tempItemEnum = ItemIdEnum.AoTeGuangHuan;
        }
        return tempItemEnum;
    }

    /// <summary>
    /// Pet indices 0..3 map to their fragment items; other values return the pet-0 fragment.
    /// </summary>
    public ItemIdEnum GetFragmentId(int petId)
    {
        ItemIdEnum tempItemEnum = ItemIdEnum.DianZiGeMoLaSuiPian;
        if (petId == 0)
        {
            tempItemEnum = ItemIdEnum.DianZiGeMoLaSuiPian;
        }
        else if (petId == 1)
        {
            tempItemEnum = ItemIdEnum.ShengShouXiePaDunSuiPian;
        }
        else if (petId == 2)
        {
            tempItemEnum = ItemIdEnum.JiFengBaLaiLuSuiPian;
        }
        else if (petId == 3)
        {
            tempItemEnum = ItemIdEnum.ShiZiXingJiaLuMuSuiPian;
        }
        return tempItemEnum;
    }

    /// <summary>
    /// Item types without a case return JinBi, the same as Gold.
    /// </summary>
    public ItemIdEnum GetUseItemId(ItemType itemType)
    {
        ItemIdEnum tempItemEnum = ItemIdEnum.JinBi;
        switch (itemType)
        {
            case ItemType.Gold:
                tempItemEnum = ItemIdEnum.JinBi;

                break;
            case ItemType.Diamond:
                tempItemEnum = ItemIdEnum.ZuanShi;

                break;
            case ItemType.StarDust:
                tempItemEnum = ItemIdEnum.XingZhiChen;

                break;
            case ItemType.Crystal:
                tempItemEnum = ItemIdEnum.AoTeShuiJing;

                break;
            case ItemType.GeMoLaFragment:
                tempItemEnum = ItemIdEnum.DianZiGeMoLaSuiPian;

                break;
            case ItemType.XiePaDunFragment:
                tempItemEnum = ItemIdEnum.ShengShouXiePaDunSuiPian;

                break;
            case ItemType.BaLaMuFragment:
                tempItemEnum = ItemIdEnum.JiFengBaLaiLuSuiPian;

                break;
            case ItemType.ShiZiXingJiaLuMuFragment:
                tempItemEnum = ItemIdEnum.ShiZiXingJiaLuMuSuiPian;

                break;
        }
        return tempItemEnum;
    }

    /// <summary>
    /// Returns null when no entry matches, so callers must check before iterating.
    /// </summary>
    public BuffEffect[] getDebuffEffects(BiontType biontType)
    {
        for (int i = 0; i < BiontDebuffNums.Length; i++)
        {
            if (biontType == BiontDebuffNums[i].biontType)
            {
                return BiontDebuffNums[i].BuffEffects;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the element at hurtEffectI from the first entry with a matching type. hurtEffectI
    /// must be within that entry's array, or the indexer throws IndexOutOfRangeException. Returns
    /// null if no type matches.
    /// </summary>
    public GameObject GetHurtEffect(HurtEffectType hurtEffectType, int hurtEffectI)
    {
        for (int i = 0; i < hurtEffects.Length; i++)
        {
            if (hurtEffects[i].hurtEffectType == hurtEffectType)
            {
                return hurtEffects[i].effects[hurtEffectI];
            }
        }
        return null;
    }

    public AudioClip GetHitAc(PlayerHitAudioClip hitACType)
    {
        for (int i = 0; i < HitAudioClips.Length; i++)
        {
            if (HitAudioClips[i].hitACType == hitACType)
            {
                return HitAudioClips[i].hitAC;
            }
        }
        return null;
    }

    /// <summary>
    /// The panel has to be opened first so that GetUIObject returns it for the SetStartTeach call.
    /// </summary>
    public void SetStartTeach(TeachStep teachStep)
    {
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTutorial);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTutorial).GetComponent<PanelTutorial>().SetStartTeach(teachStep);
    }

    /// <summary>
    /// Does nothing if the tutorial panel has never been created.
    /// </summary>
    public void SetEndTeach()
    {
        if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTutorial) == null)
            return;
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTutorial).GetComponent<PanelTutorial>().SetEndTeach();
    }

    /// <summary>
    /// The clone is placed at the origin of FingerParent at unit scale, and its renderers take the
    /// sorting order of TipParent's first renderer. When destoryTm is positive, the finger is
    /// deactivated after that delay rather than destroyed. The delayed callback reads fingerClone
    /// when it fires, so after HideFinger it finds null and does nothing.
    /// </summary>
    public void ShowFinger(TipInfo tipInfo)
    {
        fingerClone = Instantiate(teachFinger, Vector3.zero, Quaternion.identity);
        fingerClone.transform.SetParent(tipInfo.FingerParent);
        fingerClone.transform.localPosition = Vector3.zero;
        fingerClone.transform.localScale = Vector3.one;
        // If TipParent has no renderers, GetSortingOrder logs an error and returns -1, and -1 is
        // then applied to every finger renderer.
        this.SetSortingOrder(fingerClone.transform, this.GetSortingOrder(tipInfo.TipParent));
        if (tipInfo.destoryTm > 0)
        {
            Tool.SetCoroutine(this, delegate ()
            {
                if (fingerClone)
                {
                    fingerClone.SetActive(false);
                }
            }, tipInfo.destoryTm);
        }

        fingerClone.GetComponent<FingerTip>().SetFinger(tipInfo);
    }

    /// <summary>
    /// Only deactivates the clone and drops the reference; the object stays in the hierarchy.
    /// </summary>
    public void HideFinger()
    {
        if (fingerClone == null)
            return;
        fingerClone.gameObject.SetActive(false);
        fingerClone = null;
    }

    private void SetSortingOrder(Transform targetTF, int sortingOrder)
    {
        // Passing true includes inactive children, so renderers that are currently hidden are
        // re-sorted as well.
        Renderer[] renders = targetTF.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer item in renders)
        {
            item.sortingOrder = sortingOrder;
        }
    }
    private int GetSortingOrder(Transform targetTF)
    {
        // Reads only the first renderer found, even if children use different orders.
        Renderer[] renders = targetTF.GetComponentsInChildren<Renderer>(true);
        if (renders.Length == 0)
        {
            Debug.LogError("IMO-引导教程不需要设置sortingorder,你设置了也没用");
            return -1;
        }
        else
        {
            return renders[0].sortingOrder;
        }
    }

    //传入技能序号 得到技能伤害显示的id
    public int GetSkillDamageId(int playerId, int index)
    {
        return 1000 + playerId * 6 + index;
    }

    /// <summary>
    /// With three slots per pet, ids stay distinct while index is below 3; pet 1, slot 2 gives
    /// 10000 + 3 + 2 = 10005.
    /// </summary>
    public int GetPetSkillDamageId(int petId, int index)
    {
        return 10000 + petId * 3 + index;
    }
    #endregion

    /// <summary>
    /// 获取游戏服务器配置
    /// </summary>
    public void InitServerData()
    {
        GeneralControl = LBaseData.GetServerParamB("GeneralControl", false);
        // Operator channels, and any session where the server switch is off, get fixed gift flags.
        // The ShowGiftsbox parameter is then never passed to ShowGiftBox.
        if (LChannelID.IsOperators || (!GeneralControl))
        {
            isCGGift = false;
            ShowBtUI = false;
            isOneRoleGift = false;
            isTwoRoleChoose = false;
            isCanChapterBuy = false;
            isTwoPetGift = false;
            isThreePetChoose = false;
            isFourRoleGift = false;
            isShowSecondPopup = true;
            isjsGiftShowNewImage = true;
        }
        else
        {
            isCGGift = LBaseData.GetServerParamB("isCGGift", false);
            ShowBtUI = LBaseData.GetServerParamB("ShowBtUI", false);
            isOneRoleGift = LBaseData.GetServerParamB("isOneRoleGift", false);
            isTwoRoleChoose = LBaseData.GetServerParamB("isTwoRoleChoose", false);
            isCanChapterBuy = LBaseData.GetServerParamB("isCanChapterBuy", false);
            isTwoPetGift = LBaseData.GetServerParamB("isTwoPetGift", false);
            isThreePetChoose = LBaseData.GetServerParamB("isThreePetChoose", false);
            isFourRoleGift = LBaseData.GetServerParamB("isFourRoleGift", false);
            isShowSecondPopup = LBaseData.GetServerParamB("isShowSecondPopup", true);

            // Only this branch hands the ShowGiftsbox parameter string to ShowGiftBox; the
            // fallback is an empty string.
            ShowGiftBox.self.GetShowGiftBoxData(LBaseData.GetServerParamS("ShowGiftsbox", string.Empty));
        }
        // These two literal channel IDs turn off the shop one-percent entry before the card check
        // runs.
        if (LAldenia.Instance.getChannelID() == "2000000" || LAldenia.Instance.getChannelID() == "1000000")
        {
            isShopShowOnePercent = false;
        }
        else if (LPayment.Instance.paySDK.IsCMCard)
        {
            isShopShowOnePercent = true;
        }
        else
        {
            isShopShowOnePercent = false;
        }
        // This comes after the if/else, so the server value is used in both branches.
        isjsGiftShowNewImage = LBaseData.GetServerParamB("isjsGiftShowNewImage", true);

        versionNumberPop = LAldenia.Instance.getChannelID() == "2000000" || LPayment.Instance.paySDK.IsCUCard;
        // Checked last so that it overrides any server value for ShowBtUI.
        if (IsSpecialUser)
        {
            ShowBtUI = false;
        }
    }

    #region 
    /// <summary>
    /// 对外接口。
    /// 向CBigFur2Mgr注入物品数量发生变化函数
    /// </summary>
    /// <param name="callback">和APP通讯的接口</param>
    public void RegisterItemCountChanged(Action<int, int, LogData> callback)
    {
        LGameEventDispatcher.addListener("LItemCountChangeEvent", delegate (object sender, LGameEvent e)
        {
            LItemCountChangeEvent evt = (LItemCountChangeEvent)e;

            if (callback != null)
            {
                callback(evt.itemId, evt.nums, null);
            }
        });

    }

    /// <summary>
    /// 游戏内碰到的物品，它们的数量直接已调用CBigFurMgr.Instance.itemMgr.addItemWithoutLog函数增减
    /// 对应的物品ID请查看LPaymentSDK.ITEM_IDXX
    /// </summary>
    /// <param name="itemId">物品在CBigFurMgr.Instance.itemMgr内的ID</param>
    /// <param name="nums">物品数量直接已调用CBigFurMgr.Instance.itemMgr.addItemWithoutLog函数修改,参数为物品ID，数量</param>
    private void ItemChangedEvent(int itemId, int nums, LogData logData)
    {
        if (nums != 0)
        {
            if (itemId == 1 || itemId == 2)
            {
                if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.Top) != null)
                    Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.Top).GetComponent<TopCompent>().showTopData();
            }
        }
    }

    /// <summary>
    /// Most cases grant ownership and ignore count; only case 3 uses count, passing it to
    /// EnargyManager. Ids with no case change nothing but still reach SetSaveData, so every call
    /// persists the full save.
    /// </summary>
    public void ChangeItemCount(int itemId, int count)
    {
        switch (itemId)
        {
            case 3:
                EnargyManager.self.AddEnargy(count);
                break;
            case 7://购买全腳色与暗影爱克斯++
                if (!Instance._savePets[2].isHave)//棕色包文案修改
                {
                    Instance._savePets[2].isHave = true;//大力士蟲子
                }
                Instance._savePlayers[3].saveWeapons[2].isHave = true;//暗影爱克斯特武
                Instance._savePlayers[4].saveWeapons[2].isHave = true;//黄金迪迦特武
                Instance._savePlayers[3].isHave = true;
                Instance._savePlayers[4].isHave = true;
                Instance.isVipzz = true;
                // Both characters switch to weapon slot 2, the slot this package just unlocked,
                // even if another slot was equipped.
                Instance._savePlayers[3].weaponI = 2;
                Instance._savePlayers[4].weaponI = 2;
                break;
            case 8://购买半腳色則為--購買賽羅
                Instance._savePlayers[2].isHave = true;
                Instance._savePlayers[2].saveWeapons[1].isHave = true;
                // Moves the equipped weapon to slot 1 only when slot 0 is equipped, so an equipped
                // slot 2 is kept.
                if (Instance._savePlayers[2].weaponI == 0)
                {
                    Instance._savePlayers[2].weaponI = 1;
                }
                Instance.isVipby = true;
                break;
            case 9://シリーズ１パック
                Instance._savePlayers[0].isHave = true;
                break;
            case 10://シリーズ３パック
                Instance._savePlayers[2].isHave = true;
                break;
            case 11:
                Instance._savePlayers[3].isHave = true;
                break;
            case 12:
                Instance._savePlayers[4].isHave = true;
                break;
            case 13:
                if (!Instance._savePets[0].isHave)
                {
                    Instance._savePets[0].isHave = true;
                }
                break;
            case 14:
                if (!Instance._savePets[1].isHave)
                {
                    Instance._savePets[1].isHave = true;
                }
                break;
            case 15:
                if (!Instance._savePets[2].isHave)
                {
                    Instance._savePets[2].isHave = true;
                }
                break;
            case 16:
                // Stage cases come in threes. The first leaves stage 1 unchanged. The second
                // raises only a stage below 2, so a stage-3 weapon that receives it stays at 3.
                // The third sets stage 3 unconditionally.
                Instance._savePlayers[0].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[0].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[0].saveWeapons[0].weaponStageI = 1;
                }
                break;
            case 17:
                Instance._savePlayers[0].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[0].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[0].saveWeapons[0].weaponStageI = 2;
                }
                break;
            case 18:
                Instance._savePlayers[0].saveWeapons[0].isHave = true;
                Instance._savePlayers[0].saveWeapons[0].weaponStageI = 3;
                break;
            case 19:
                Instance._savePlayers[0].saveWeapons[1].isHave = true;
                break;
            case 20:
                Instance._savePlayers[0].saveWeapons[2].isHave = true;
                break;
            case 21:
                Instance._savePlayers[4].saveWeapons[2].isHave = true;
                break;
            case 22:
                Instance._savePlayers[2].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[2].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[2].saveWeapons[0].weaponStageI = 1;
                }
                break;
            case 23:
                Instance._savePlayers[2].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[2].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[2].saveWeapons[0].weaponStageI = 2;
                }
                break;
            case 24:
                Instance._savePlayers[2].saveWeapons[0].isHave = true;
                Instance._savePlayers[2].saveWeapons[0].weaponStageI = 3;
                break;
            case 25:
                Instance._savePlayers[2].saveWeapons[1].isHave = true;
                if (Instance._savePlayers[2].weaponI == 0)
                {
                    Instance._savePlayers[2].weaponI = 1;
                }
                break;
            case 26:
                Instance._savePlayers[2].saveWeapons[2].isHave = true;
                break;
            case 27:
                Instance._savePlayers[3].saveWeapons[1].isHave = true;
                break;
            case 35://大禮包１０----購買全角色組合包+++
                Instance._savePlayers[0].isHave = true;
                Instance._savePlayers[2].isHave = true;
                Instance._savePlayers[3].isHave = true;
                Instance._savePlayers[4].isHave = true;
                Instance.isBuyQuanJueSeLiBao = true;
                break;
            case 36://シリーズ3パック
                // Grants pets 0 to 2 only; pet 3 is granted separately by item 53.
                for (int i = 0; i < 3; i++)
                {
                    if (!Instance._savePets[i].isHave)
                    {
                        Instance._savePets[i].isHave = true;
                    }
                }
                break;
            case 37://米佩尔兽+++
                Instance._saveHallows[3].isHave = true;
                Instance.hasCharge = true;
                break;
            case 39:
                Instance._saveHallows[3].isHave = true;
                break;
            case 40:
                Instance._saveHallows[2].isHave = true;
                break;
            case 41:
                Instance._saveHallows[4].isHave = true;
                break;
            case 42:
                Instance._saveHallows[1].isHave = true;
                break;
            case 43:
                Instance._saveHallows[0].isHave = true;
                break;
            case 44:
                Instance._savePlayers[3].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[3].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[3].saveWeapons[0].weaponStageI = 1;
                }
                break;
            case 45:
                Instance._savePlayers[3].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[3].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[3].saveWeapons[0].weaponStageI = 2;
                }
                break;
            case 46:
                Instance._savePlayers[3].saveWeapons[0].isHave = true;
                Instance._savePlayers[3].saveWeapons[0].weaponStageI = 3;
                break;
            case 47:
                Instance._savePlayers[3].saveWeapons[2].isHave = true;
                break;
            case 48:
                Instance._savePlayers[4].saveWeapons[1].isHave = true;
                break;
            case 49:
                Instance._savePlayers[4].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[4].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[4].saveWeapons[0].weaponStageI = 1;
                }
                break;
            case 50:
                Instance._savePlayers[4].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[4].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[4].saveWeapons[0].weaponStageI = 2;
                }
                break;
            case 51:
                Instance._savePlayers[4].saveWeapons[0].isHave = true;
                Instance._savePlayers[4].saveWeapons[0].weaponStageI = 3;
                break;
            case 53:
                if (!Instance._savePets[3].isHave)
                {
                    Instance._savePets[3].isHave = true;
                }
                break;
            //シリーズ5パックゲット販売 
            case 59:
                Instance._savePlayers[1].isHave = true;
                break;
            case 60:
                Instance._savePlayers[1].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[1].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[1].saveWeapons[0].weaponStageI = 1;
                }
                break;
            case 61:
                Instance._savePlayers[1].saveWeapons[0].isHave = true;
                if (Instance._savePlayers[1].saveWeapons[0].weaponStageI < 2)
                {
                    Instance._savePlayers[1].saveWeapons[0].weaponStageI = 2;
                }
                break;

            case 62:
                Instance._savePlayers[1].saveWeapons[0].isHave = true;
                Instance._savePlayers[1].saveWeapons[0].weaponStageI = 3;
                break;

            case 63:
                Instance._savePlayers[1].saveWeapons[1].isHave = true;
                break;
            case 64:
                Instance._savePlayers[1].saveWeapons[2].isHave = true;
                break;
        }
        Instance.SetSaveData();
    }
    #endregion

    /// <summary>
    /// 购买礼包领取奖励
    /// </summary>
    /// <param name="ig"></param>
    public void AwardGetShow(List<itemGet> ig)
    {

        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGetNew);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>().InitGetNewObj(ig.ToArray());
    }

    /// <summary>
    /// 是否拥有宠物
    /// </summary>
    /// <returns></returns>
    public bool isHavePet()
    {
        for (int i = 0; i < Instance._savePets.Length; i++)
        {
            if (Instance._savePets[i].isHave)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks only pets 0 to 2; pet 3 doesn't affect the result.
    /// </summary>
    public bool isBuyAllPet()
    {
        for (int i = 0; i <3; i++)
        {
            if (!Instance._savePets[i].isHave)
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Maps each gift id from ConfigData to its parsed reward list. Filled once by LoadGiftConfig.
    /// </summary>
    public Dictionary<int, List<itemGet>> giftDataConfig = new Dictionary<int, List<itemGet>>();

    /// <summary>
    /// 配置礼包奖励数据
    /// </summary>
    public void LoadGiftConfig()
    {
        foreach (var item in ConfigData.Instance().giftConfigData.Keys)
        {
            string[] itemTemp = ConfigData.Instance().giftConfigData[item].awards.Split(';');
            List<itemGet> tempListItem = new List<itemGet>();
            for (int i = 0; i < itemTemp.Length; i++)
            {
                string[] tempItem = itemTemp[i].Split(',');
                tempListItem.Add(new itemGet() { itemEnum = (ItemIdEnum)(int.Parse(tempItem[0])), cnt = int.Parse(tempItem[1]) });
            }
            giftDataConfig.Add(item, tempListItem);
        }
    }

    /// <summary>
    /// 添加游戏与支付内的物品（游戏UI与支付界面统计使用）
    /// </summary>
    /// <param name="ie">物品Id</param>
    /// <param name="cnt"></param>
    public void AddGameItem(ItemIdEnum ie, int cnt)
    {
        int itemId = (int)ie;
        if (itemId == 1 || itemId == 2 || itemId == 5 || itemId == 6)
        {
            Payment.Instance.AddItem(ie, cnt);
        }
        else if (itemId >= 13 && itemId <= 15)
        {
            ChangeItemCount(itemId, cnt);
        }
        else if ((itemId >= 28 && itemId <= 30) || ie == ItemIdEnum.ShiZiXingJiaLuMuSuiPian)
        {
            Payment.Instance.AddItem(ie, cnt);
        }
        else
        {
            ChangeItemCount(itemId, cnt);
        }
    }

    /// <summary>
    /// Item values without a case return 0, which can't be told apart from pet 0.
    /// </summary>
    private int GetPetIdWithItemId(ItemIdEnum itemEnum)
    {
        switch (itemEnum)
        {
            case ItemIdEnum.DianZiGeMoLa:
                return 0;
            case ItemIdEnum.ShengShouXiePaDun:
                return 1;
            case ItemIdEnum.JiFengBaLaiLu:
                return 2;
            case ItemIdEnum.ShiZiXingJiaLuMu:
                return 3;
        }
        return 0;
    }
    #region 游戏内延迟
    /// <summary>
    /// 游戏协程延迟——特殊情况非时间缩放函数
    /// </summary>
    /// <param name="delaytime"></param>
    public IEnumerator GameDelayTime(float delaytime)
    {
        if (Time.timeScale == 0)
        {
            float starttime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < (starttime + delaytime))
            {
                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(delaytime);
        }
    }
    #endregion

    #region 月卡
    /// <summary>
    /// isHideMonth is set before the handlers run, so they already see it as true. At most one
    /// event fires; gold and diamond run only when the events before them have no subscribers.
    /// </summary>
    public void CallMonthDel()
    {
        isHideMonth = true;
        if (monthDel != null)
        {
            monthDel();
        }
        else if (monthDelForGold != null)
        {
            monthDelForGold();
        }
        else if (monthDelForDiamond != null)
        {
            monthDelForDiamond();
        }
    }
    public void CallMonthDelForGold()
    {
        isHideMonth = true;
        if (monthDelForGold != null)
        {
            monthDelForGold();
        }
    }
    public void CallMonthDelForDiamond()
    {
        isHideMonth = true;
        if (monthDelForDiamond != null)
        {
            monthDelForDiamond();
        }
    }
    #endregion

    #region 广告


    //写一个数组用来存放广告的记录（数组的长度和章节数目一致）

    [Tooltip("选人界面看视频次数")]
    public int appointVideoCntConfig;
    [Tooltip("胜利界面看视频双倍奖励的次数")]
    public int doubleAwardVideoShowCntConfig;
    [Tooltip("商城界面看视频次数")]
    public int ShopVideoShowCntConfig;
    [Tooltip("复活界面看视频次数")]
    public int ReviveVideoShowCntConfig;
    [Tooltip("金币二次弹窗看视频的次数")]
    public int JinBiTanChuangVideoShowCntConfig;
    [Tooltip("钻石二次弹窗看视频的次数")]
    public int ZuanShiTanChuangVideoShowCntConfig;
    [Tooltip("碎片二次弹窗看视频的次数")]
    public int FragmentTanChuangVideoShowCntConfig;

    /// <summary>
    /// Stores the DayOfYear (1 to 366) of the last daily counter reset. GetAdvertisementInfo
    /// compares it with today.
    /// </summary>
    [NonSerialized]
    public int saveLastPayDayOfYear;

    [NonSerialized]
    public int curReviveVideoCnt;
    [NonSerialized]
    public int curShopJinBiVideoCnt;
    [NonSerialized]
    public int curShopZuanShiVideoCnt;
    [NonSerialized]
    public int curAppointPanelShowCnt;
    [NonSerialized]
    public int curDoubleAwardVideoCnt;
    [NonSerialized]
    public int curJinBiTanChuangVideoShowCnt;
    [NonSerialized]
    public int curZuanShiTanChuangVideoShowCnt;
    [NonSerialized]
    public int curFragmentTanChuangVideoShowCnt;
    /// <summary>
    /// Thirty per-chapter counters. Each loads as 1 when absent and is set back to 1 on each daily
    /// reset.
    /// </summary>
    public int[] chapterReviveVideoCnt = new int[30];

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so tempNum is 1 to 99. The 50
    /// values from 50 to 99 show the interstitial, about a 50.5% chance.
    /// </summary>
    public void OpenScreenAdvertisement(int pos)
    {
        int tempNum = UnityEngine.Random.Range(1, 100);
        if (tempNum >= 50)
        {
            IMO.IMOAds.THIS.ShowAdsInterstitial();
        }
    }

    /// <summary>
    /// Only the Windows editor takes the first branch; other platforms, the macOS editor included,
    /// call GMGSDK. The method returns isLookSuccess as it stands when it returns; the device
    /// branch changes that field only inside the SDK callback.
    /// </summary>
    public bool OnVideoGiftPackageClick(int pos, Transform parent, Action callback, Action failureAct = null)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            panelShowTips.ShowWordTips("PC上你看个机巴");
            isLookSuccess = false;
            if (failureAct != null)
            {
                failureAct();
            }
        }
        else
        {
            GMGSDK.ShowAdAndVideo(pos, (success, type, resultCode, cdTm) =>
            {
                Debug.LogError("IMO-Datamanager-type" + type);
                Debug.LogError("IMO-Datamanager-resultCode" + resultCode);

                // Result codes are only handled for these two push types. For any other type,
                // neither callback nor failureAct runs.
                if (type == PushType.NORMAL || type == PushType.NO_AD_SOURCE_HAVE_VIDEO)
                {
                    switch (resultCode)
                    {
                        // callback runs before isLookSuccess is set to true, so it still sees the
                        // previous value.
                        case AdPlayResultCode.SUCCESS:
                            callback();
                            isLookSuccess = true;
                            break;
                        case AdPlayResultCode.VIP_JUMP:
                            panelShowTips.ShowWordTips(LanguageManager.instance.GetString("VipJump"));
                            isLookSuccess = false;
                            if (failureAct != null)
                            {
                                failureAct();
                            }
                            break;
                        case AdPlayResultCode.CD:
                            // The localized VideoPlayCD text receives cdTm as the first format
                            // argument.
                            panelShowTips.ShowWordTips(string.Format(LanguageManager.instance.GetString("VideoPlayCD"), cdTm));
                            isLookSuccess = false;
                            if (failureAct != null)
                            {
                                failureAct();
                            }
                            break;
                        case AdPlayResultCode.DAY_MAX:
                            panelShowTips.ShowWordTips(LanguageManager.instance.GetString("VideoPlayMax"));
                            isLookSuccess = false;
                            if (failureAct != null)
                            {
                                failureAct();
                            }
                            break;
                        case AdPlayResultCode.NOT_SAME_VIDEO:
                            panelShowTips.ShowWordTips(LanguageManager.instance.GetString("PlayOtherVideo"));
                            isLookSuccess = false;
                            if (failureAct != null)
                            {
                                failureAct();
                            }
                            break;
                        case AdPlayResultCode.FAILURE:
                            panelShowTips.ShowWordTips(LanguageManager.instance.GetString("NoData"));
                            isLookSuccess = false;
                            if (failureAct != null)
                            {
                                failureAct();
                            }
                            break;
                        case AdPlayResultCode.SKIP:
                            panelShowTips.ShowWordTips(LanguageManager.instance.GetString("VideoJump"));
                            isLookSuccess = false;
                            if (failureAct != null)
                            {
                                failureAct();
                            }
                            break;
                        case AdPlayResultCode.UNKNOWN_ERROR:
                            panelShowTips.ShowWordTips(LanguageManager.instance.GetString("UnknowData"));
                            isLookSuccess = false;
                            if (failureAct != null)
                            {
                                failureAct();
                            }
                            break;
                    }

                }

            });
        }
        return isLookSuccess;
    }

    /// <summary>
    /// Loads the per-day video counters. When the stored day differs from today, it zeroes each
    /// counter, sets every chapter count to 1 and writes all of them back at once, so the reset
    /// survives a restart the same day.
    /// </summary>
    private void GetAdvertisementInfo()
    {
        for (int i = 0; i < chapterReviveVideoCnt.Length; i++)
        {
            chapterReviveVideoCnt[i] = PlayerPrefs.GetInt("chapter" + i + "ReviveVideo", 1);
        }
        curAppointPanelShowCnt = PlayerPrefs.GetInt("curAppointPanelShowCnt", 0);
        curReviveVideoCnt = PlayerPrefs.GetInt("curReviveVideoCnt", 0);
        curShopJinBiVideoCnt = PlayerPrefs.GetInt("curShopJinBiVideoCnt", 0);
        curShopZuanShiVideoCnt = PlayerPrefs.GetInt("curShopZuanShiVideoCnt", 0);
        curDoubleAwardVideoCnt = PlayerPrefs.GetInt("curDoubleAwardVideoCnt", 0);
        saveLastPayDayOfYear = PlayerPrefs.GetInt("saveLastPayDayOfYear", 0);
        curJinBiTanChuangVideoShowCnt = PlayerPrefs.GetInt("curJinBiTanChuangVideoShowCnt", 0);
        curZuanShiTanChuangVideoShowCnt = PlayerPrefs.GetInt("curZuanShiTanChuangVideoShowCnt", 0);
        curFragmentTanChuangVideoShowCnt = PlayerPrefs.GetInt("curFragmentTanChuangVideoShowCnt", 0);
        if (saveLastPayDayOfYear != System.DateTime.Now.DayOfYear)
        {
            saveLastPayDayOfYear = System.DateTime.Now.DayOfYear;
            PlayerPrefs.SetInt("saveLastPayDayOfYear", System.DateTime.Now.DayOfYear);
            curAppointPanelShowCnt = 0;
            PlayerPrefs.SetInt("curAppointPanelShowCnt", 0);
            curReviveVideoCnt = 0;
            PlayerPrefs.SetInt("curReviveVideoCnt", 0);
            curShopJinBiVideoCnt = 0;
            PlayerPrefs.SetInt("curShopJinBiVideoCnt", 0);
            curShopZuanShiVideoCnt = 0;
            PlayerPrefs.SetInt("curShopZuanShiVideoCnt", 0);
            curDoubleAwardVideoCnt = 0;
            PlayerPrefs.SetInt("curDoubleAwardVideoCnt", 0);
            curJinBiTanChuangVideoShowCnt = 0;
            PlayerPrefs.SetInt("curJinBiTanChuangVideoShowCnt", 0);
            curZuanShiTanChuangVideoShowCnt = 0;
            PlayerPrefs.SetInt("curZuanShiTanChuangVideoShowCnt", 0);
            curFragmentTanChuangVideoShowCnt = 0;
            PlayerPrefs.SetInt("curFragmentTanChuangVideoShowCnt", 0);
            for (int i = 0; i < chapterReviveVideoCnt.Length; i++)
            {
                chapterReviveVideoCnt[i] = 1;
                PlayerPrefs.SetInt("chapter" + i + "ReviveVideo", chapterReviveVideoCnt[i]);
            }
        }
    }

    /// <summary>
    /// Increments and then clamps; with a cap of 3, a count of 3 becomes 4 and is set back to 3.
    /// The 20 ZuanShi are added on every call, even at the cap. The displayed reward uses the same
    /// amount.
    /// </summary>
    public void AppointVideoGetAward()
    {
        curAppointPanelShowCnt++;
        if (curAppointPanelShowCnt >= Instance.appointVideoCntConfig)
        {
            curAppointPanelShowCnt = Instance.appointVideoCntConfig;
        }
        PlayerPrefs.SetInt("curAppointPanelShowCnt", curAppointPanelShowCnt);
        Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 20);
        AppointVideoShowAwardGet();
    }

    /// <summary>
    /// Reused by AppointVideoShowAwardGet; each call replaces it with a fresh one-entry array.
    /// </summary>
    itemGet[] itemGetNews;

    private void AppointVideoShowAwardGet()
    {
        itemGetNews = new itemGet[1];
        for (int i = 0; i < itemGetNews.Length; i++)
        {
            itemGetNews[i] = new itemGet();
        }
        itemGetNews[0].itemEnum = ItemIdEnum.ZuanShi;
        itemGetNews[0].cnt = 20;
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGetNew);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>().InitGetNewObj(itemGetNews);
    }
    #endregion

    /// <summary>
    /// Subscribed in OnEnable and removed in OnDisable, so a disabled DataManager receives no ad
    /// rewards.
    /// </summary>
    private void OnEnable()
    {
        IMO.IMOAds.THIS.acIMOVideoRewarded += HandleIMOReward;
    }

    private void OnDisable()
    {
        IMO.IMOAds.THIS.acIMOVideoRewarded -= HandleIMOReward;
    }

    /// <summary>
    /// Reward types -2, -1 and -10 are handled; any other type is only logged. The shop counters
    /// are only incremented and saved here, and GetAdvertisementInfo zeroes them on a new day.
    /// </summary>
    void HandleIMOReward(int imoType)//在此增加点击的功能
    {
        Debug.LogError("IMO-DataManager-RewardType: " + imoType);
        if (imoType == -2)//选人界面获取钻石上线制
        {
            AppointVideoGetAward();
        }
        else if (imoType == -1)//领取金币上限制（商城界面上的金币获取不能超过三次）
        {
            Debug.LogError("ShopCoins, ID: -1");
            Payment.Instance.AddItem(ItemIdEnum.JinBi, 2000);
            Instance.curShopJinBiVideoCnt++;
            PlayerPrefs.SetInt("curShopJinBiVideoCnt", Instance.curShopJinBiVideoCnt);
            ShopItem._instance.End();
            ShopItem._instance.BuyEffect();
            // The list is cleared first so the award panel shows only this video's 2000 JinBi.
            ShopItem._instance.itemGetNews.Clear();
            itemGet obj = new itemGet();
            obj.itemEnum = ItemIdEnum.JinBi;
            obj.cnt = 2000;
            ShopItem._instance.itemGetNews.Add(obj);
            Instance.AwardGetShow(ShopItem._instance.itemGetNews);
        }
        else if (imoType == -10)//领取钻石上限制（商城界面上的钻石获取不能超过三次）
        {
            Debug.LogError("ShopDiamond, ID: -10");
            Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 15);
            Instance.curShopZuanShiVideoCnt++;
            PlayerPrefs.SetInt("curShopZuanShiVideoCnt", Instance.curShopZuanShiVideoCnt);
            ShopItem._instance.End();
            ShopItem._instance.BuyEffect();

            // As in the gold branch, the shared list is reset so the panel shows just the 15
            // ZuanShi.
            ShopItem._instance.itemGetNews.Clear();
            itemGet obj = new itemGet();
            obj.itemEnum = ItemIdEnum.ZuanShi;
            obj.cnt = 15;
            ShopItem._instance.itemGetNews.Add(obj);
            Instance.AwardGetShow(ShopItem._instance.itemGetNews);
        }
    }
}
