/// <summary>
/// Fighter states; only Idle and Run let new actions interrupt.
/// </summary>
public enum PlayerStateType { Idle, ComeIn, Run, Jump, Skill, QTE }
