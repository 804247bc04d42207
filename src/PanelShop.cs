/*
 * Tabbed shop that shows one page and its highlighted menu button per tab index. It can pause the
 * game while open. Back lifts the pause only if SetTime made it, then closes the panel.
 */
using UnityEngine;

public class PanelShop : MonoBehaviour
{
    public GameObject[] pages;
    public GameObject[] menuOn;
    public int currentIndex;
    bool isPauseByShop;

    void Awake()
    {
        // Shows the tab set in the inspector; an index outside the arrays hides every page and
        // menu highlight.
        OnClickMenu(currentIndex);
    }

    void OnEnable()
    {
        Singleton<UIManager>.mInstance.PanelAction.Add(OnClickBack);
    }

    void OnDisable()
    {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    public void OnClickMenu(int index)
    {
        currentIndex = index;
        for (int i = 0; i < pages.Length; i++) pages[i].SetActive(i == index);
        for (int i = 0; i < menuOn.Length; i++) menuOn[i].SetActive(i == index);
    }

    // Opened over a running game: the game stays paused until the shop closes.
    public void SetTime(bool isPause)
    {
        isPauseByShop = isPause;
        TimeScale.SetPause(isPause);
    }

    public void UpdateDisplay()
    {
        // The true argument includes inactive children, so items on hidden tabs are refreshed too.
        foreach (ShopItem item in GetComponentsInChildren<ShopItem>(true)) item.UpdateDisplay();
    }

    public void OnClickBack()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        if (isPauseByShop)
        {
            isPauseByShop = false;
            TimeScale.SetPause(false);
        }
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelShop);
    }
}
