using UnityEngine;

// Chapter select: a chapter loads into its goal panel; a boss chapter opens the boss challenge screen.
public class PanelSelectChapter : MonoBehaviour
{
    public void OnClickChapter(int i)
    {
        Select(i);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelLoading);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelLoading).GetComponent<PanelLoading>().SetLoadGamePool();
    }

    public void OnClickBoss(int i)
    {
        Select(i);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelBossChallenge);
    }

    void Select(int i)
    {
        SoundManager.self.SetEffectAC(SoundManager.self.start);
        DataManager.Instance.selectChapterI = i;
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelSelectChapter);
    }
}
