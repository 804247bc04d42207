/*
 * Goals are parsed once at wake, with importers that turn goal and enemy type names into enum
 * values, and the level counters are shared fields that other code reads and writes. loadGameLevel
 * resets those counters, removes the previous hero and pet, spawns a hero with its level's life
 * and possibly a pet, then sets GameRun and opens the game panel. Update adds to the used time
 * only while the run is live and hadFinishComeIn is set.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// Chapter goals (Data/LevelGoals.json, one entry per chapter), the running level's counters, the start of a chapter.
public class LevelManger : MonoBehaviour
{
    [Serializable]
    public class EnemyGoal
    {
        public EnemyType enmeyType;
        public int enemyMount;
    }

    [Serializable]
    public class LevelGoal
    {
        public ChapterGoalType chapterGoalType;
        /// <summary>
        /// A goal whose JSON lacks this key keeps the empty array instead of null.
        /// </summary>
        public EnemyGoal[] enemyGoal = new EnemyGoal[0];
        public int enemyKillCnt;
        public float hpSurplus;
        public float limitTm;
        public int reviveCount;
        public int waveMutiple;
        public int comboCount;
    }

    [Serializable]
    public class LevelInfor
    {
        public LevelGoal[] levelGoals = new LevelGoal[0];
    }

    public static LevelManger Instance;
    /// <summary>
    /// Indexed by EnemyType value, so these ten entries follow that enum's order; each entry is a
    /// LanguageManager key.
    /// </summary>
    public string[] enemyNames = { "Tentacle", "Spider Queen", "Horned Beast", "Rock Tyrant", "Night Warden", "Twin Claw", "Mirror Fiend", "Grave Wraith", "Land Crusher", "Stone Giant" };
    /// <summary>
    /// NonSerialized keeps these out of the inspector and scene data, so each run starts from the
    /// code defaults.
    /// </summary>
    [NonSerialized]
    public LevelInfor[] levelInfors;
    [NonSerialized]
    public List<GameObject> LevelEnemys = new List<GameObject>();
    [NonSerialized]
    public int curLevelEnemyKillCnt;
    [NonSerialized]
    public float curLevelUsedTm;
    [NonSerialized]
    public float CurDodgeRate;
    [NonSerialized]
    public bool CurIsUsePet;
    [NonSerialized]
    public bool isPetDead;
    [NonSerialized]
    public bool isGameOver;
    [NonSerialized]
    public bool isEnemyStop;

    void Awake()
    {
        Instance = this;
        // These importers let the JSON give enum values by name; an unknown name makes Enum.Parse
        // throw and the whole goal load fails.
        JsonMapper.RegisterImporter<string, ChapterGoalType>(s => (ChapterGoalType)Enum.Parse(typeof(ChapterGoalType), s));
        JsonMapper.RegisterImporter<string, EnemyType>(s => (EnemyType)Enum.Parse(typeof(EnemyType), s));
        levelInfors = JsonMapper.ToObject<LevelInfor[]>(Resources.Load<TextAsset>("Data/LevelGoals").text);
    }

    void Update()
    {
        if (GameManager.Instance.gamestate == GameState.GameRun && !isGameOver && Singleton<Version>.mInstance.hadFinishComeIn)
        {
            // Scaled time, so a time scale of 0 stops the level clock.
            curLevelUsedTm += Time.deltaTime;
        }
    }

    public string EnemyName(EnemyType enemyType)
    {
        // A value outside 0 to 9 throws an index error.
        return LanguageManager.instance.GetString(enemyNames[(int)enemyType]);
    }

    public void NoticeEnemy(bool isStop)
    {
        isEnemyStop = isStop;
    }

    public void SetStopAnimator(bool isStop)
    {
        SceneManager sm = SceneManager.Instance;
        if (sm.hero != null) sm.hero.myAnimator.enabled = !isStop;
        if (Pet.Instance != null) Pet.Instance.myAnimator.enabled = !isStop;
    }

    /// <summary>
    /// Returns the saved last pet if its index is in range and owned, else the first owned pet,
    /// else -1; for example, lastSelectPet 2 unowned with pets 0 and 1 owned returns 0.
    /// </summary>
    public int SelectLastPet()
    {
        DataManager dm = DataManager.Instance;
        if (dm.lastSelectPet >= 0 && dm.lastSelectPet < dm._savePets.Length && dm._savePets[dm.lastSelectPet].isHave) return dm.lastSelectPet;
        for (int i = 0; i < dm._savePets.Length; i++)
        {
            if (dm._savePets[i].isHave) return i;
        }
        return -1;
    }

    public void loadGameLevel(int i)
    {
        DataManager dm = DataManager.Instance;
        SceneManager sm = SceneManager.Instance;
        UIManager ui = Singleton<UIManager>.mInstance;
        dm.selectChapterI = i;
        dm.lastSelectRole = dm.curPlayerI;
        // DestroyImmediate removes the old hero and pet at once, before the new ones are spawned
        // in this same call.
        if (sm.hero != null) DestroyImmediate(sm.hero.gameObject);
        if (Pet.Instance != null) DestroyImmediate(Pet.Instance.gameObject);
        Pet.Instance = null;
        LevelEnemys.Clear();
        curLevelEnemyKillCnt = 0;
        curLevelUsedTm = 0;
        CurDodgeRate = 0;
        CurIsUsePet = isPetDead = isGameOver = isEnemyStop = false;
        TimeScale.SetPause(false);
        // Keeps the level clock stopped until hadFinishComeIn is set again.
        Singleton<Version>.mInstance.hadFinishComeIn = false;

        Player hero = Instantiate(Resources.Load<Player>("Battle/Player"));
        // HP and curHp both start at the life of roleConfigData[hero][level] for the saved level.
        hero.HP = hero.curHp = ConfigData.Instance().roleConfigData[dm.curPlayerI][(int)dm._savePlayers[dm.curPlayerI].level].life;
        hero.SetState(PlayerStateType.ComeIn, hero.comeInTm);
        sm.hero = sm.nowPlayer = hero;
        // A pet spawns only if one is selected (index 0 or more) and owned; that index becomes
        // lastSelectPet.
        if (dm.curPetI >= 0 && dm._savePets[dm.curPetI].isHave)
        {
            dm.lastSelectPet = dm.curPetI;
            sm.InstantiatePet();
        }

        // State and panel are set last, once the hero and pet exist.
        GameManager.Instance.gamestate = GameState.GameRun;
        ui.OpenUI(EnumUIType.GamePanel);
    }
}
