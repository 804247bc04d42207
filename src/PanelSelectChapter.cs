using UnityEngine;

// Chapter select: a chapter opens the boss challenge screen, whose character button starts it.
public class PanelSelectChapter : MonoBehaviour
{
    public void OnClickChapter(int i)
    {
        SoundManager.self.SetEffectAC(SoundManager.self.start);
        DataManager.Instance.selectChapterI = i;
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelSelectChapter);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelBossChallenge);
    }
}
