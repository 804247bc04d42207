/*
 * Shows a gift purchase popup in two modes. Init with a charge id and callback shows that gift's
 * title and hides the monthly text and description button. Init with a MonthGiftCallbackParam
 * shows title 5, a monthly offer text built from InitSet and the param, and a description button
 * that opens PackageDsc. Each Init clears the other mode's receiver, so buy and back report to
 * only one of them: true on buy, false on back. Back closes the panel before reporting, and while
 * the panel is enabled it is pushed onto UIManager's PanelAction stack.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelNewSecondGiftPanel : MonoBehaviour
{
    /// <summary>
    /// Entries 0–4 follow GetIndex's mapping; entry 5 is reserved for monthly mode.
    /// </summary>
    public GameObject[] titleIma;
    public Button btnBuy;
    public Button btnCancel;
    public GameObject btnDsc;
    public Text monthText;

    private Action<bool> Callback;
    private MonthGiftCallbackParam giftParam;

    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(btnBuy.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnCancel.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnDsc.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
    }

    public void Init(int ChargeId, Action<bool> callback)
    {
        Callback = callback;
        // Clearing giftParam keeps a previous monthly session from receiving this session's
        // result.
        giftParam = null;

        for (int i = 0; i < titleIma.Length; i++)
        {
            titleIma[i].SetActive(false);
        }

        // ChargeId must be 1, 2, 3, 4 or 9; any other id makes GetIndex return -1.
        titleIma[GetIndex(ChargeId)].SetActive(true);

        btnDsc.gameObject.SetActive(false);
        monthText.gameObject.SetActive(false);
    }

    public void Init(MonthGiftCallbackParam param)
    {
        Callback = null;
        this.giftParam = param;

        for (int i = 0; i < titleIma.Length; i++)
        {
            titleIma[i].SetActive(false);
        }

        titleIma[5].SetActive(true);

        monthText.gameObject.SetActive(true);
        btnDsc.gameObject.SetActive(true);
        // The three placeholders are filled, in order, by InitSet's title, the param's title and
        // InitSet's money as the monthly price.
        monthText.text = string.Format(LanguageManager.instance.GetString("购买{0}即可获赠{1}，费用{2}元每月，每天可领取大量道具奖励，点击确认立即购买"),
                                        InitSet.instance.title,
                                        param.title,
                                        InitSet.instance.money);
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
        else if (go == btnDsc.gameObject)
        {
            Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PackageDsc);
            // Uses giftParam.title, which is set only in monthly mode, the only mode where this
            // button is shown.
            Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PackageDsc).GetComponent<PackageDsc>().Init(giftParam.title);
        }
    }

    private void OnClickBuy()
    {
        Logment.Instance.SetPageLog(false, "金币钻石一键满级礼包", "购买按钮", Singleton<UIManager>.mInstance.beforePanelName);
        // Buy does not close the panel; whichever receiver is set decides what happens next.
        if (Callback != null) Callback(true);

        if (giftParam != null)
        {
            giftParam.OnPlayerCallback(true);
        }
    }

    private void OnClickBack()
    {
        // The panel is closed first, then giftParam and the callback are told false, in that
        // order.
        ClosePanel();

        if (giftParam != null)
        {
            giftParam.OnPlayerCallback(false);
        }

        if (Callback != null)
        {
            Callback(false);
        }
        Logment.Instance.SetPageLog(false, "金币钻石一键满级礼包", "返回按钮", Singleton<UIManager>.mInstance.beforePanelName);
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
    }

    public void ClosePanel()
    {
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelNewSecondGiftPanel);
    }

    void OnEnable()
    {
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
        // Fixed mapping: 1→0, 2→1, 3→2, 4→3, 9→4; every other id stays -1.
        int index = -1;

        switch (chargeId)
        {
            case 1:
                index = 0;
                break;
            case 2:
                index = 1;
                break;
            case 3:
                index = 2;
                break;
            case 4:
                index = 3;
                break;
            case 9:
                index = 4;
                break;
        }
        return index;
    }
}
