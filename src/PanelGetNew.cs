/*
 * A reward pop-up: Init shows the kind's header with no items and keeps a follow-up action, and
 * InitGetNewObj shows header 0 with rewards in the item slots, dropping any beyond items.Length.
 * Its close handler sits on PanelAction while it is enabled.
 */
using System;
using UnityEngine;

public class PanelGetNew : MonoBehaviour
{
    public Item[] items;
    public GameObject[] objKind;
    Action then;

    void OnEnable()
    {
        Singleton<UIManager>.mInstance.PanelAction.Add(OnClickClose);
    }

    void OnDisable()
    {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    // kind 1: a hero reached full level, 2: a pet did.
    public void Init(int kind, Action then)
    {
        this.then = then;
        Show(kind, new itemGet[0]);
    }

    public void InitGetNewObj(itemGet[] itemGets)
    {
        then = null;
        Show(0, itemGets);
    }

    void Show(int kind, itemGet[] itemGets)
    {
        for (int i = 0; i < objKind.Length; i++) objKind[i].SetActive(i == kind);
        for (int i = 0; i < items.Length; i++)
        {
            items[i].gameObject.SetActive(i < itemGets.Length);
            if (i < itemGets.Length) items[i].SetInit(itemGets[i].itemEnum, itemGets[i].cnt);
        }
        SoundManager.self.SetEffectAC(SoundManager.self.recieve);
    }

    public void OnClickClose()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        // The follow-up is taken and cleared before the panel closes, so it runs once, after this
        // panel is off.
        Action next = then;
        then = null;
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelGetNew);
        if (next != null) next();
    }
}
