/*
 * A description pop-up with a title; while enabled, its back handler sits on
 * UIManager.PanelAction, and disabling pops the last entry, so it relies on panels closing in
 * reverse order of opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageDsc : MonoBehaviour
{
    public Text textTitle;

    void OnEnable()
    {
        Singleton<UIManager>.mInstance.PanelAction.Add(OnClickBack);
    }

    void OnDisable()
    {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    public void Init(string title)
    {
        textTitle.text = title;
    }

    public void OnClickBack()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PackageDsc);
    }
}
