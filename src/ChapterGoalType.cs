/// <summary>
/// Eleven goal kinds, parsed by name from the level goals JSON in LevelManger.
/// </summary>
public enum ChapterGoalType { BossMutiple, EnemyMutiple, EnemyWaveMutiple, EnemyKillCnt, HpHave, NoDead, Revive, TimeLimit, Combo, Guard, Rechive }
