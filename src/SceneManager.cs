/*
 * Holds the hero and whichever fighter is in control, spawns the pet for the chosen pet index, and
 * runs the KO skill. Switching moves the incoming fighter to the outgoing one's position. It then
 * updates LevelManger.CurIsUsePet and Player.Instance, which the Player methods read as the
 * current fighter.
 */
using System;
using UnityEngine;

// The battle scene's actors: switches control between hero and pet, spawns the pet, runs the KO skill.
public class SceneManager : MonoBehaviour
{
    public static SceneManager Instance;
    public float fatalTm = 3.5f;
    [NonSerialized]
    public Player hero;
    [NonSerialized]
    public Player nowPlayer;
    [NonSerialized]
    public bool isShiYongX;
    [NonSerialized]
    public int OriOuBuLevel;

    void Awake()
    {
        Instance = this;
    }

    public bool ChangePlayerOrPet()
    {
        LevelManger lm = LevelManger.Instance;
        Pet pet = Pet.Instance;
        // Switching to the pet is refused while it is dead; switching back to the hero is not.
        if (pet == null || hero == null || (!lm.CurIsUsePet && lm.isPetDead)) return false;
        Player from = lm.CurIsUsePet ? pet : hero;
        nowPlayer = lm.CurIsUsePet ? hero : pet;
        nowPlayer.curTransform.position = from.curTransform.position;
        // The hero is hidden while the pet fights; the pet's body stays shown either way.
        hero.gameObject.SetActive(nowPlayer == hero);
        pet.SetBodyTFShow(true);
        lm.CurIsUsePet = nowPlayer == pet;
        Player.Instance = nowPlayer;
        return true;
    }

    public void InstantiatePet()
    {
        if (Pet.Instance != null) Destroy(Pet.Instance.gameObject);
        Pet.Instance = null;
        DataManager dm = DataManager.Instance;
        if (dm.curPetI < 0) return;
        // The clone's own Awake sets Pet.Instance but not Player.Instance, so the hero stays in
        // control.
        Pet pet = Instantiate(Resources.Load<Pet>("Battle/Pet"));
        pet.HP = pet.curHp = ConfigData.Instance().petConfigData[dm.curPetI][(int)dm._savePets[dm.curPetI].petLevel].life;
        if (hero != null) pet.curTransform.position = hero.curTransform.position;
        LevelManger.Instance.isPetDead = false;
    }

    public void setFatalSkill()
    {
        LevelManger lm = LevelManger.Instance;
        GamePanel panel = Singleton<UIManager>.mInstance.panelGame;
        // Emptying the meter makes BeCanUseFatalSkill false until the meter refills.
        lm.CurDodgeRate = 0;
        Player.Instance.SetState(PlayerStateType.Skill, fatalTm);
        panel.KOWord();
        // Runs after fatalTm in scaled time, so a pause holds the enemy removal back.
        Tool.SetCoroutine(this, () =>
        {
            foreach (GameObject e in lm.LevelEnemys)
            {
                // Null entries are skipped and not counted as kills.
                if (e != null) { Destroy(e); lm.curLevelEnemyKillCnt++; }
            }
            lm.LevelEnemys.Clear();
            panel.HideKoWord();
        }, fatalTm);
    }
}
