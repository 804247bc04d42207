/*
 * Records the tapped chapter in DataManager and closes this screen. It then either opens the
 * loading panel and starts loading the game pool, or opens the boss challenge screen. Back returns
 * to the hero screen.
 */
using UnityEngine;

// Chapter select: a chapter loads into its goal panel; a boss chapter opens the boss challenge screen; back goes to the hero screen.
public class PanelSelectChapter : MonoBehaviour
{
    /// <summary>
    /// Pushes Back onto the back-key stack. OnDisable pops the top entry, so it relies on this
    /// panel's entry being the last one.
    /// </summary>
    void OnEnable()
    {
        Singleton<UIManager>.mInstance.PanelAction.Add(OnClickBack);
    }

    void OnDisable()
    {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    public void OnClickBack()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelSelectChapter);
        // Closing first lets OnDisable pop this panel's back entry before the next screen pushes
        // its own.
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectAoteman);
    }

    public void OnClickChapter(int i)
    {
        // Select closes this panel before the loading panel opens, for the same back-stack reason
        // as in OnClickBack.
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
