/*
 * Shows a confirmation popup for buying a single character pack. Init maps the charge id to a page
 * index, shows the matching title and role image, and fills in the localized description for that
 * index. Clicks on buy and cancel go through EventTriggerListener to OnButtonClick, which passes
 * true or false to the caller's callback. Buy leaves the panel open, so the caller decides what
 * happens next; back closes it. Back is also pushed onto UIManager's PanelAction stack while the
 * panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelNewRoleBuyPanel : MonoBehaviour
{
    /// <summary>
    /// Indexed by GetIndex's result, so both arrays need at least six entries, in the same order as
    /// the description switch.
    /// </summary>
    public GameObject[] titleImages;
    public GameObject[] roleImages;
    public Text textDescription;
    public Button btnBuy;
    public Button btnCancel;

    private int pageKind;
    private Action<bool> Callback;

    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(btnBuy.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnCancel.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
    }

    public void Init(int ChargeId, Action<bool> callback)
    {
        // ChargeId must be one GetIndex maps; any other id yields -1, which is not a valid index
        // into the arrays below.
        pageKind = GetIndex(ChargeId);
        Callback = callback;
        for (int i = 0; i < titleImages.Length; i++)
        {
            titleImages[i].SetActive(false);
        }
        titleImages[pageKind].SetActive(true);

        for (int i = 0; i < roleImages.Length; i++)
        {
            roleImages[i].SetActive(false);
        }
        roleImages[pageKind].SetActive(true);

        String description;//描述
        // Each case picks the localization key naming the pack at that index; index 5 is charge id
        // 17.
        switch (pageKind)
        {
            case 0:
                description = LanguageManager.instance.GetString("花费十元购买艾克斯·超越");
                break;
            case 1:
                description = LanguageManager.instance.GetString("花费十四元购买欧布·闪电");
                break;
            case 2:
                description = LanguageManager.instance.GetString("花费十六元购买迪迦·闪耀");
                break;
            case 3:
                description = LanguageManager.instance.GetString("花费八元购买圣兽谢帕顿");
                break;
            case 4:
                description = LanguageManager.instance.GetString("花费十二元购买海帕杰顿");
                break;
            case 5:
                description = LanguageManager.instance.GetString("花费二十元购买赛罗");
                break;
            default:
                description = "";
                break;
        }
        textDescription.text = description;
    }

    private void OnButtonClick(GameObject go, object _args, params object[] _params)
    {
        if (go == btnBuy.gameObject)
        {
            OnClickBuy();
        }
        else if (go == btnCancel.gameObject)
        {
            OnClickBack();
        }
    }

    private void OnClickBuy()
    {
        // The callback runs before logging and sound; the panel is not closed here.
        if (Callback != null) Callback(true);

        Logment.Instance.SetPageLog(false, "单个角色礼包", "购买按钮", Singleton<UIManager>.mInstance.beforePanelName);

        SoundManager.self.SetEffectAC(SoundManager.self.exit);
    }

    private void OnClickBack()
    {
        // Reports cancellation to the caller before closing the panel.
        if (Callback != null) Callback(false);
        Logment.Instance.SetPageLog(false, "单个角色礼包", "返回按钮", Singleton<UIManager>.mInstance.beforePanelName);
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        ClosePanel();
    }

    public void ClosePanel()
    {
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelNewRoleBuyPanel);
    }

    void OnEnable()
    {
        // Lets the shared back handling reach this popup's cancel path; OnDisable pops the last
        // entry.
        Singleton<UIManager>.mInstance.PanelAction.Add(() =>
        {
            OnClickBack();
        });
    }
    void OnDisable()
    {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    int GetIndex(int chargeId)
    {
        // Fixed mapping: 10→1, 11→2, 12→0, 13→4, 14→3, 17→5; any other id stays -1.
        int index = -1;


        switch (chargeId)
        {
            case 10:
                index = 1;
                break;
            case 11:
                index = 2;
                break;
            case 12:
                index = 0;
                break;
            case 13:
                index = 4;
                break;
            case 14:
                index = 3;
                break;
            case 17:
                index = 5;
                break;
        }

        return index;
    }
}
