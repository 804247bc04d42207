/*
 * Moves the controlled fighter and tracks its state: Update counts down a state timer, drops back
 * to Idle, and runs along the z axis while move input is held. isCanBeInterrupt is the common gate
 * for skills, jumps, running and the fatal skill, and isCanChangePlayer returns it too. It needs
 * the fighter alive, not in a QTE, the game running, and the state Idle or Run. SetState sets the
 * timer and plays the animator state named after the enum value.
 */
using System;
using UnityEngine;

// The controlled fighter: health, skills, a timed state (its ComeIn end sets hadFinishComeIn), run input, QTE speed.
[RequireComponent(typeof(CharacterController))]
public class Player : MonoBehaviour
{
    [Serializable]
    public class SkillData
    {
        public float skillCd;
        public float skillTm = 1;
    }

    [Serializable]
    public class Skill
    {
        public SkillData MidSkill = new SkillData();
    }

    public static Player Instance;
    public float HP = 1000;
    public float curHp = 1000;
    /// <summary>
    /// Default cooldowns are 5, 8 and 12 seconds, each with the 1-second skill time from SkillData.
    /// </summary>
    public Skill[] skills = { NewSkill(5), NewSkill(8), NewSkill(12) };
    public float speed = 6;
    public float jumpTm = 0.6f;
    public float comeInTm = 1.5f;
    public Animator myAnimator;
    [NonSerialized]
    public PlayerStateType stateType;
    [NonSerialized]
    public bool isRun;
    [NonSerialized]
    public float CurSpeedZ;
    [NonSerialized]
    public Transform curTransform;
    float stateTm;
    bool isQTE;
    bool moveRight;

    static Skill NewSkill(float cd)
    {
        Skill s = new Skill();
        s.MidSkill.skillCd = cd;
        return s;
    }

    protected virtual void Awake()
    {
        Instance = this;
        curTransform = transform;
        gameObject.layer = ConstData.PlayerLayer;
    }

    void Update()
    {
        if (stateTm > 0)
        {
            stateTm -= Time.deltaTime;
            // A timer of 0 is never counted down, so a state set with tm 0 (QTE, relive) stays
            // until the next SetState.
            if (stateTm <= 0)
            {
                if (stateType == PlayerStateType.ComeIn) Singleton<Version>.mInstance.hadFinishComeIn = true;
                stateType = PlayerStateType.Idle;
            }
        }
        bool run = isRun && isCanBeInterrupt();
        // Right runs toward +z and left toward -z; holding both counts as right.
        CurSpeedZ = run ? (moveRight ? speed : -speed) : 0;
        if (run)
        {
            stateType = PlayerStateType.Run;
            curTransform.position += new Vector3(0, 0, CurSpeedZ * Time.deltaTime);
        }
        else if (stateType == PlayerStateType.Run)
        {
            stateType = PlayerStateType.Idle;
        }
    }

    public void SetState(PlayerStateType state, float tm)
    {
        stateType = state;
        stateTm = tm;
        myAnimator.Play(state.ToString());
    }

    public bool isCanBeInterrupt()
    {
        return curHp > 0 && !isQTE && GameManager.Instance.gamestate == GameState.GameRun
            && (stateType == PlayerStateType.Idle || stateType == PlayerStateType.Run);
    }

    public bool isCanChangePlayer()
    {
        return isCanBeInterrupt();
    }

    public bool SetSkill(int i)
    {
        if (i < 0 || i >= skills.Length || !isCanBeInterrupt()) return false;
        SetState(PlayerStateType.Skill, skills[i].MidSkill.skillTm);
        return true;
    }

    /// <summary>
    /// Needs a full dodge meter (100 or more) with the hero, not the pet, in control.
    /// </summary>
    public bool BeCanUseFatalSkill()
    {
        return LevelManger.Instance.CurDodgeRate >= 100 && !LevelManger.Instance.CurIsUsePet && isCanBeInterrupt();
    }

    public void SetJump()
    {
        if (isCanBeInterrupt()) SetState(PlayerStateType.Jump, jumpTm);
    }

    public void SetMoveControlDir(bool left, bool right)
    {
        moveRight = right;
        isRun = left || right;
    }

    /// <summary>
    /// Restores full health, ends any QTE, calls NoticeEnemy(false) and SetStopAnimator(false), and
    /// sets the game running.
    /// </summary>
    public void SetRelive()
    {
        curHp = HP;
        isQTE = false;
        SetState(PlayerStateType.Idle, 0);
        LevelManger.Instance.NoticeEnemy(false);
        LevelManger.Instance.SetStopAnimator(false);
        GameManager.Instance.gamestate = GameState.GameRun;
    }

    public void SetAttackQTEBoss()
    {
        if (isQTE) myAnimator.SetTrigger("attack");
    }

    public void SetQTEStart(bool isStart)
    {
        isQTE = isStart;
        myAnimator.speed = 1;
        SetState(isStart ? PlayerStateType.QTE : PlayerStateType.Idle, 0);
    }

    public void SetQTEAniSpeed(float v, bool isAdd = false)
    {
        // Clamped to 0.2–3. With isAdd, 2.9 plus 0.5 gives 3. Without isAdd, v -1 gives 1 - 1 = 0,
        // raised to 0.2.
        myAnimator.speed = Mathf.Clamp((isAdd ? myAnimator.speed : 1) + v, 0.2f, 3f);
    }
}
