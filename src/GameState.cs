/// <summary>
/// Four phases, ChooseRole to Failed; LevelManger times a level only in GameRun.
/// </summary>
public enum GameState { ChooseRole, GameRun, Win, Failed }
