/*
 * Shows the diamond, coin and energy counts in the top bar and sends its four buttons to the shop
 * or the energy pop-up. Start fills the labels, hides the bar when Version.IsApply is set and
 * registers one click handler that dispatches by the clicked GameObject. showTopData rewrites a
 * label only when its cached count changes. While energy is zero or below, the energy label shows
 * EnargyManager's countdown instead, refreshed by Update every updateCD seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 顶部脚本
/// </summary>
public class TopCompent : MonoBehaviour
{
    public Text diamondTX;
    public Text coinsTX;
    public Text enargyTX;
    public Transform Tips;

    public Button btnShop, btnDiamond, btnGold, btnEnergy;

    /// <summary>
    /// Starting at -1 makes the first showTopData call write every label for any non-negative
    /// count.
    /// </summary>
    private int diamondNum = -1, coinsNum = -1, enargynum = -1;

    private float updateTm;
    private float updateCD = 1f;
    /// <summary>
    /// Page name passed to the page log when a shop button is clicked.
    /// </summary>
    public string nowType;
    void Start()
    {
        showTopData();
        // showTopData leaves the energy label alone at zero or below, so Start writes the
        // countdown itself.
        if (EnargyManager.self.CurEnargy <= 0)
        {
            enargyTX.text = EnargyManager.self.getSubTime();
        }
        if (Singleton<Version>.mInstance.IsApply)
        {
            gameObject.SetActive(false);
        }

        EventTriggerListener.Get(btnShop.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnDiamond.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnGold.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnEnergy.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        // The first countdown refresh in Update comes one updateCD after Start.
        updateTm = Time.time + updateCD;
    }

    private void OnButtonClick(GameObject go, object _args, params object[] _params)
    {
        if (go == btnShop.gameObject)
        {
            OnClickShop();
        }
        else if (go == btnDiamond.gameObject)
        {
            OnClickDiamond();
        }
        else if (go == btnGold.gameObject)
        {
            OnClickGold();
        }
        else if (go == btnEnergy.gameObject)
        {
            OnClickEnergy();
        }
    }

    void Update()
    {
        if (EnargyManager.self.CurEnargy <= 0 && Time.time >= updateTm)
        {
            updateTm = Time.time + updateCD;
            enargyTX.text = EnargyManager.self.getSubTime();
        }
    }

    /// <summary> 显示道具 </summary>
    public void showTopData()
    {
        if (diamondNum != Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count)
        {
            diamondNum = Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count;
            diamondTX.text = diamondNum.ToString();
        }
        if (coinsNum != Payment.Instance.GetItem(ItemIdEnum.JinBi).Count)
        {
            coinsNum = Payment.Instance.GetItem(ItemIdEnum.JinBi).Count;
            coinsTX.text = coinsNum.ToString();
        }
        // Positive energy shows as CurEnargy/MAX_NUM; zero or below leaves the countdown text in
        // place.
        if (EnargyManager.self.CurEnargy > 0 && enargynum != EnargyManager.self.CurEnargy)
        {
            enargynum = EnargyManager.self.CurEnargy;
            enargyTX.text = string.Format("{0}/{1}", EnargyManager.self.CurEnargy, EnargyManager.self.MAX_NUM);
        }
    }
    /// <summary> 点击加号 </summary>
    public void OnClickDiamond()
    {
        Logment.Instance.SetPageLog(false, nowType, "商城按钮", Singleton<UIManager>.mInstance.beforePanelName);
        SoundManager.self.SetEffectAC(SoundManager.self.shop);
        // OpenUI runs first so GetUIObject can find the shop; this button selects menu 1, the gold
        // and shop buttons menu 0.
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelShop);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelShop).GetComponent<PanelShop>().OnClickMenu(1);
    }

    public void OnClickGold()
    {
        Logment.Instance.SetPageLog(false, nowType, "商城按钮", Singleton<UIManager>.mInstance.beforePanelName);
        SoundManager.self.SetEffectAC(SoundManager.self.shop);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelShop);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelShop).GetComponent<PanelShop>().OnClickMenu(0);
    }
    public void BtnEnargy()
    {
        // Below 999 energy the pop-up opens with Init(3); at 999 or more the Tips object is shown
        // instead. OnClickEnergy does the same and also plays a sound.
        if (EnargyManager.self.CurEnargy < 999)
        {
            Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTanChu);
            Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>().Init(3);
        }
        else
        {
            Tips.gameObject.SetActive(true);
        }
    }
    /// <summary> 点击商店 </summary>
    public void OnClickShop()
    {
        Logment.Instance.SetPageLog(false, nowType, "商城按钮", Singleton<UIManager>.mInstance.beforePanelName);
        SoundManager.self.SetEffectAC(SoundManager.self.shop);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelShop);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelShop).GetComponent<PanelShop>().OnClickMenu(0);
    }

    public void OnClickEnergy()
    {
        if (EnargyManager.self.CurEnargy < 999)
        {
            SoundManager.self.SetEffectAC(SoundManager.self.exit);
            Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTanChu);
            Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>().Init(3);
        }
        else
        {
            Tips.gameObject.SetActive(true);
        }
    }
}
