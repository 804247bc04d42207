/// <summary>
/// Picks which story dialog of a chapter plays; PanelDialog passes it to StoryDialogMgr.
/// </summary>
public enum DialogPath { Path_ChapterStart, Path_BossAppear, Path_ChapterEnd }
