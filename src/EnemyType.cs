/// <summary>
/// Ten kinds; each value indexes LevelManger.enemyNames, so the order must match.
/// </summary>
public enum EnemyType { SmallChuShou, ZhuMu, QiJieLa, GeErZanBoss, BeiLiYa, BaErTang, DiSiMeng, GuiLianGuiBoss, LandCloseEnemyBoss, GeLuGeLaiMu }
