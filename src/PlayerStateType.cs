public enum PlayerStateType { Idle, ComeIn, Run, Jump, Attack, Skill, QTE }
