/*
 * Drives a modal pop-up with several pages, chosen by Init, for buying energy, buy prompts for
 * missing currencies or fragments, and rewarded video offers. Start pauses game time, and
 * OnClickBack resumes it and closes the panel. InitBuy sets buyKind and stores a confirm action
 * and an endAction. OnClickBuy later runs them directly, hands off to a shop panel, or waits for a
 * payment result. Video clicks request a reward by id, and HandleRewardFromIMO, subscribed while
 * the panel is enabled, grants it through GetVideoAward according to the current buyKind.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelTanChu : MonoBehaviour {
    public GameObject[] gObjPopUp;

    public Button btnBack;
    public Button btnBuyEnergy;
    public Text textEnergyTime;

    public Text textTitle;
    public Text textContent;
    public Button btnBuyCoin;
    public Text textBtnBuy;
    public GameObject objAdd;
    public Button btnWatchVideo;
    public GameObject FreeGold;
    public GameObject FreeDiamond;
    public GameObject FreeFragment;
    /// <summary>
    /// pageKind is 1-based: Init shows gObjPopUp[pageKind - 1].
    /// </summary>
    int pageKind;
    /// <summary>
    /// Only InitBuy sets it, with values 1 to 6 as documented there. The buy, video and reward
    /// paths all read it.
    /// </summary>
    int buyKind;//弹出购买，货币类型

    /// <summary>
    /// Pay product that OnClickBuy and CloseBuy request for buyKind 2 and 3.
    /// </summary>
    ItemIdEnum ItemId;
    /// <summary>
    /// action is the confirm step. endAction runs after the panel has closed, and only on the
    /// direct branch of OnClickBuy.
    /// </summary>
    Action action;
    Action endAction;

    /// <summary>
    /// Single-entry reward list built by GetVideoAward and handed to PanelGetNew.
    /// </summary>
    itemGet[] itemGetNews;

    ItemIdEnum fragmentItemId;
    public GameObject goumai15yuan;//奥特碎片不足点击弹出的面板：购买or一定满级
    // Use this for initialization
    void Start () {
        EventTriggerListener.Get(btnBuyEnergy.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnBack.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnBuyCoin.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnWatchVideo.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);

        textEnergyTime.text = EnargyManager.self.getSubTime();
        // Pauses game time while the pop-up is open. OnClickBack and GetVideoAward undo it.
        TimeScale.SetPause(true);
    }

    void OnEnable() {
        // Registers a back handler with UIManager. OnDisable removes the last entry of
        // PanelAction, which is this one when nothing was pushed after it.
        Singleton<UIManager>.mInstance.PanelAction.Add(delegate {
            OnClickBack();
        });
        // The reward callback is subscribed only while the panel is enabled, so this panel does
        // not handle a reward that arrives after it is disabled.
        IMO.IMOAds.THIS.acIMOVideoRewarded += HandleRewardFromIMO;
    }

    void OnDisable() {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1) {
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
        }
        IMO.IMOAds.THIS.acIMOVideoRewarded -= HandleRewardFromIMO;
    }

    // Update is called once per frame
    void Update () {
        textEnergyTime.text = EnargyManager.self.getSubTime();
        // objAdd shows only while energy is below MAX_NUM.
        if (EnargyManager.self.CurEnargy >= EnargyManager.self.MAX_NUM) {
            objAdd.SetActive(false);
        }
        else {
            objAdd.SetActive(true);
        }
    }

    void OnButtonClick(GameObject go, object _args, params object[] _params) {
        if (go == btnBuyEnergy.gameObject) {
            OnClickBuyEnergy();
        }
        else if (go == btnBack.gameObject) {
            OnClickBack();
        }
        else if (go == btnBuyCoin.gameObject) {
            OnClickBuy();
        }
        else if (go == btnWatchVideo.gameObject) {
            OnClickWatchVideo();
        }
    }

    void OnClickWatchVideo() {
        // Each buyKind maps to a reward id and a stored count: kind 2 uses -3, kinds 1, 3, 4 and 6
        // use -4, and kind 5 uses -5. Once a count has reached its config limit, a tip shows
        // instead of the video.
        if (buyKind == 2) {
            if (DataManager.Instance.curJinBiTanChuangVideoShowCnt < DataManager.Instance.JinBiTanChuangVideoShowCntConfig) {
                Debug.LogError("IMO-PanelTanChu-OnClickWatchVideo:____ID: -3 vs Action: GetVideoAward");
                IMO.IMOAds.THIS.CallShowVideoReward(-3);
            }
            else {
                DataManager.Instance.panelShowTips.ShowWordTips(LanguageManager.instance.GetString("DayCntNotEnough"));
            }
        }
        else if (buyKind == 1 || buyKind == 3 || buyKind == 4 || buyKind == 6) {
            if (DataManager.Instance.curZuanShiTanChuangVideoShowCnt < DataManager.Instance.ZuanShiTanChuangVideoShowCntConfig) {
                Debug.LogError("IMO-PanelTanChu-OnClickWatchVideo:____ID: -4 vs Action: GetVideoAward");
                IMO.IMOAds.THIS.CallShowVideoReward(-4);
            }
            else {
                DataManager.Instance.panelShowTips.ShowWordTips(LanguageManager.instance.GetString("DayCntNotEnough"));
            }
        }
        else if (buyKind == 5) {
            if (DataManager.Instance.curFragmentTanChuangVideoShowCnt < DataManager.Instance.FragmentTanChuangVideoShowCntConfig) {
                Debug.LogError("IMO-PanelTanChu-OnClickWatchVideo:____ID: -5 vs Action: GetVideoAward");
                IMO.IMOAds.THIS.CallShowVideoReward(-5);
            }
            else {
                DataManager.Instance.panelShowTips.ShowWordTips(LanguageManager.instance.GetString("DayCntNotEnough"));
            }
        }
    }

    void GetVideoAward() {
        // Always one entry, filled below by the buyKind branch.
        itemGetNews = new itemGet[1];
        for (int i = 0; i < 1; i++) {
            itemGetNews[i] = new itemGet();
        }
        // The grant depends on buyKind, not on the reward id that triggered the callback. Each
        // branch also raises its count and writes it to PlayerPrefs, so the limit holds across
        // restarts.
        if (buyKind == 1 || buyKind == 3 || buyKind == 4 || buyKind == 6) {
            Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 15);
            itemGetNews[0].itemEnum = ItemIdEnum.ZuanShi;
            itemGetNews[0].cnt = 15;
            DataManager.Instance.curZuanShiTanChuangVideoShowCnt += 1;
            PlayerPrefs.SetInt("curZuanShiTanChuangVideoShowCnt",DataManager.Instance.curZuanShiTanChuangVideoShowCnt);
        }
        else if (buyKind == 2) {
            Payment.Instance.AddItem(ItemIdEnum.JinBi, 2000);
            itemGetNews[0].itemEnum = ItemIdEnum.JinBi;
            itemGetNews[0].cnt = 2000;
            DataManager.Instance.curJinBiTanChuangVideoShowCnt += 1;
            PlayerPrefs.SetInt("curJinBiTanChuangVideoShowCnt", DataManager.Instance.curJinBiTanChuangVideoShowCnt);
        }
        else if (buyKind == 5) {
            // Fragments go to fragmentItemId, which InitBuy sets for kind 5. Any open pet panels
            // are then refreshed to show the new count.
            Payment.Instance.AddItem(fragmentItemId, 3);
            itemGetNews[0].itemEnum = fragmentItemId;
            itemGetNews[0].cnt = 3;
            DataManager.Instance.curFragmentTanChuangVideoShowCnt += 1;
            PlayerPrefs.SetInt("curFragmentTanChuangVideoShowCnt", DataManager.Instance.curFragmentTanChuangVideoShowCnt);
            if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelSelectPet) != null) {
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelSelectPet).GetComponent<PanelSelectPet>().UpdateDisplay();
            }
            if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelPetUpdate) != null) {
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelPetUpdate).GetComponent<PanelPetUpdate>().UpdateDisplay();
            }
            if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelPetUpdate2) != null) {
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelPetUpdate2).GetComponent<PanelPetUpdate2>().UpdateDisplay();
            }
        }

        // Unpauses and closes directly rather than through OnClickBack, so no exit sound plays. It
        // then shows the reward panel.
        TimeScale.SetPause(false);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelTanChu);
        ShowAwardGet();
    }

    void ShowAwardGet() {
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGetNew);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>().InitGetNewObj(itemGetNews);
    }

    /// <summary>
    /// 购买精力
    /// </summary>
    public void OnClickBuyEnergy() {
        // Spending 100 ZuanShi buys 20 energy.
        if (Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count >= 100) {
            Payment.Instance.UseItem(ItemIdEnum.ZuanShi, 100, ItemIdEnum.TiLi);
            EnargyManager.self.AddEnargy(20);
            DataManager.Instance.SetSaveData();
            // Closing is delayed 0.2 s of real time, since Start paused the game.
            Tool.SetCoroutine(this, OnClickBack, 0.2f, true);
        }
        else {
            // When ZuanShi is short, the panel asks to buy the shortfall. Holding 40 gives num 60,
            // which is at most 165, so InitBuy offers the 165 pack. After a successful payment the
            // callback checks again, 40 + 165 = 205 is enough, and the energy purchase goes
            // through.
            InitBuy(3, 100 - Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count, () => {
                if (Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count >= 100) {
                    Payment.Instance.UseItem(ItemIdEnum.ZuanShi, 100, ItemIdEnum.TiLi);
                    EnargyManager.self.AddEnargy(20);
                    DataManager.Instance.SetSaveData();
                    Tool.SetCoroutine(this, OnClickBack, 0.2f, true);
                }
            });
        }
    }

    /// <summary>
    /// 购买
    /// </summary>
    public void OnClickBuy() {
        // Kinds 2 and 3 are paid purchases. When LChannelID.IsCU is set, or in the Windows editor
        // with isCUChannel set, the panel closes and the shop opens on tab 0 for kind 2 or tab 1
        // for kind 3. Otherwise payment starts, and action runs only on Success.
        if (buyKind == 2 || buyKind == 3) {
            if (LChannelID.IsCU || (Application.platform == RuntimePlatform.WindowsEditor && InitSet.instance.isCUChannel)) {
                OnClickBack();
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelShop);
                PanelShop panelShop = Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelShop).GetComponent<PanelShop>();
                panelShop.OnClickMenu(buyKind == 2 ? 0 : 1);
                panelShop.SetTime(true);
            }
            else {
                Payment.Instance.StartBuyItem(ItemId, (PayResult payResult, int num, int payType) => {
                    OnClickBack();
                    if (payResult.code == PayResultCode.Success) {
                        if (action != null) {
                            action();
                        }
                    }
                }, true);
            }
        }
        else {
            // Other kinds run action while the panel is still open, then close it, then run
            // endAction. A null action, as in kind 5's information-only case, just closes the
            // panel.
            if (action != null) {
                action();
            }
            OnClickBack();
            if (endAction != null) {
                endAction();
            }
        }
    }

    public void OnClickBack() {
        // Resumes time before closing, because Start paused it.
        TimeScale.SetPause(false);
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelTanChu);
    }

    #region init

    public void Init(int pageKind) {
        this.pageKind = pageKind;
        foreach (var item in gObjPopUp) {
            item.SetActive(false);
        }
        // Valid pageKind values run from 1 to gObjPopUp.Length.
        gObjPopUp[pageKind - 1].SetActive(true);
        textBtnBuy.text = LanguageManager.instance.GetString("购买");
        // Resets the button text and hides goumai15yuan, since an earlier InitBuy call for kind 5
        // may have changed them.
        goumai15yuan.SetActive(false);
    }

    /// <summary>
    /// 购买界面
    /// </summary>
    /// <param name="buyKind">1星之尘 2金币 3钻石 4奥特水晶 5碎片 6游戏盒购买</param>
    public void InitBuy(int buyKind, int num, Action action, params object[] _params) {
        // Always shows page 4. action and endAction are cleared on every call.
        Init(4);

        this.buyKind = buyKind;
        this.action = null;
        endAction = null;

        FreeGold.SetActive(false);
        FreeDiamond.SetActive(false);
        FreeFragment.SetActive(false);
        switch (buyKind) {
            // Kind 1 shows num as the cost in the text and stores the caller's action as
            // endAction, so it runs after the panel closes.
            case 1:
                textTitle.text = LanguageManager.instance.GetString("星之尘不足");
                textContent.text = string.Format(LanguageManager.instance.GetString("星之尘不足，是否花费<color='orange'>{0}</color>钻石升级？"), num);
                FreeDiamond.SetActive(true);
                endAction = action;
                break;
            case 2:
                textTitle.text = LanguageManager.instance.GetString("金币不足");
                ItemId = ItemIdEnum.JinBi50000;
                FreeGold.SetActive(true);
                var payConfigItem = Payment.Instance.GetPayConfigItem(ItemId, 1, DealPayReason.CashReason);
                textContent.text = string.Format(LanguageManager.instance.GetString("金币不足，是否花费{0}元购买65000金币？"), payConfigItem.priceInRMB);
                // The caller's action is wrapped: the bought 65000 JinBi are added and saved
                // first, and then the caller's action runs.
                this.action = delegate {
                    Payment.Instance.AddItem(ItemIdEnum.JinBi, 65000);
                    DataManager.Instance.SetSaveData();
                    if (action != null) {
                        action();
                    }
                };
                break;
            case 3:
                textTitle.text = LanguageManager.instance.GetString("钻石不足");
                FreeDiamond.SetActive(true);
                // num is the shortfall. Up to 165 selects ZuanShi288, which adds 165, and above
                // that ZuanShi888, which adds 715. A shortfall of 200 gets the 715 pack.
                if (num <= 165) {
                    ItemId = ItemIdEnum.ZuanShi288;
                    var payConfigItem1 = Payment.Instance.GetPayConfigItem(ItemId, 1, DealPayReason.CashReason);
                    textContent.text = string.Format(LanguageManager.instance.GetString("钻石不足，是否花费{0}元购买165钻石？"), payConfigItem1.priceInRMB);
                    this.action = delegate {
                        Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 165);
                        DataManager.Instance.SetSaveData();
                        if (action != null) {
                            action();
                        }
                    };
                }
                else {
                    ItemId = ItemIdEnum.ZuanShi888;
                    var payConfigItem2 = Payment.Instance.GetPayConfigItem(ItemId, 1, DealPayReason.CashReason);
                    textContent.text = string.Format(LanguageManager.instance.GetString("钻石不足，是否花费{0}元购买715钻石？"), payConfigItem2.priceInRMB);
                    this.action = delegate {
                        Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 715);
                        DataManager.Instance.SetSaveData();
                        if (action != null) {
                            action();
                        }
                    };
                }
                break;
            case 4:
                textTitle.text = LanguageManager.instance.GetString("奥特水晶不足");
                // The text prices AoTeShuiJing at 50 per unit, so num 3 shows 150. This panel
                // deducts nothing itself and leaves that to endAction.
                textContent.text = string.Format(LanguageManager.instance.GetString("奥特水晶不足，是否花费<color='orange'>{0}</color>钻石购买<color='orange'>{1}</color>奥特水晶？"), num * 50, num);
                FreeDiamond.SetActive(true);
                endAction = action;
                break;
            case 5:
                // Kind 5 needs a TempUse in _params[0] for the fragment id and the pet index.
                // Without it, the method returns with page 4 and buyKind already set and skips the
                // final purchase check.
                if (_params.Length == 0 || !(_params[0] is TempUse)) {
                    Debug.Log("参数错误");
                    return;
                }
                FreeFragment.SetActive(true);
                fragmentItemId = (_params[0] as TempUse).itemIdEnum;    //碎片的Id
                //fragmentItemId这个碎片数量为0&&如果宠物已解锁
                if (Payment.Instance.GetItem(fragmentItemId).Count <= 0 && DataManager.Instance._savePets[(_params[0] as TempUse).curSelect].isHave == true) {
                    textTitle.text = LanguageManager.instance.GetString("碎片不足");
                    textContent.text = LanguageManager.instance.GetString("碎片不足，是否购买一键满级？");
                    goumai15yuan.SetActive(true);   //显示购买or一键满级
                    textBtnBuy.text = LanguageManager.instance.GetString("一键满级");
                    ItemId = ItemIdEnum.YiJianManJi;
                    // The level-max action targets PanelPetUpdate2 when the game state is Failed,
                    // and otherwise the pet update panel held by PanelSelectPet.
                    if (GameManager.Instance.gamestate == GameState.Failed) {
                        this.action = delegate {
                            Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelPetUpdate2).GetComponent<PanelPetUpdate2>().OnClickLevelMax();
                        };
                    }
                    else {
                        this.action = delegate {
                            Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelSelectPet).GetComponent<PanelSelectPet>().panelPetUpdate.OnClickLevelMax();
                        };
                    }
                }
                else {//fragmentItemId这个碎片数量不为0或没解锁
                    // With fewer AoTeShuiJing than num, the prompt only informs and confirm just
                    // closes. Otherwise num AoTeShuiJing are traded for num fragments, one for
                    // one.
                    if (Payment.Instance.GetItem(ItemIdEnum.AoTeShuiJing).Count < num) { //水晶不足
                        textTitle.text = LanguageManager.instance.GetString("碎片不足");
                        textContent.text = LanguageManager.instance.GetString("碎片不足,碎片可在关卡中获得,也可直接购买此宠物");
                        this.action = null;
                        textBtnBuy.text = LanguageManager.instance.GetString("确认");
                    }
                    else {//水晶足
                        textTitle.text = LanguageManager.instance.GetString("碎片不足");
                        textContent.text = string.Format(LanguageManager.instance.GetString("碎片不足，是否花费<color='orange'>{0}</color>奥特水晶兑换<color='orange'>{1}</color>{2}？"), num, num, GetName(fragmentItemId));
                        this.action = delegate {
                            Payment.Instance.UseItem(ItemIdEnum.AoTeShuiJing, num, fragmentItemId);
                            Payment.Instance.AddItem(fragmentItemId, num);
                            DataManager.Instance.SetSaveData();
                            if (action != null) {
                                action();
                            }
                        };
                    }
                }
                break;
            // Kind 6 stores the caller's action as endAction and relabels the button.
            case 6:
                FreeDiamond.SetActive(true);
                textTitle.text = LanguageManager.instance.GetString("友情提醒");
                textContent.text = LanguageManager.instance.GetString("检测到您未安装4399游戏盒，是否立即前往安装并获取4399专属礼包，海量奖励等你来拿！");
                endAction = action;
                textBtnBuy.text = LanguageManager.instance.GetString("确定");
                break;
        }

        // When isShowSecondPopup is false, kinds 2 and 3 skip the confirmation and go straight to
        // payment through CloseBuy.
        if (buyKind == 2 || buyKind == 3) {
            if (DataManager.Instance.isShowSecondPopup == false) {
                this.CloseBuy();
            }
        }
    }

    /// <summary>
    /// Closes first, then pays. action runs only when the result is Success.
    /// </summary>
    void CloseBuy() {
        OnClickBack();
        Payment.Instance.StartBuyItem(ItemId, (PayResult payResult, int num, int payType) => {
            if (payResult.code == PayResultCode.Success) {
                if (action != null) {
                    action();
                }
            }
        }, true);
    }

    /// <summary>
    /// Returns an empty string for any id outside the four listed.
    /// </summary>
    string GetName(ItemIdEnum fragmentItemId) {
        string str = string.Empty;
        switch (fragmentItemId) {
            case ItemIdEnum.DianZiGeMoLaSuiPian:
                str = LanguageManager.instance.GetString("电子哥莫拉碎片");
                break;
            case ItemIdEnum.ShengShouXiePaDunSuiPian:
                str = LanguageManager.instance.GetString("圣兽谢帕顿碎片");
                break;
            case ItemIdEnum.JiFengBaLaiLuSuiPian:
                str = LanguageManager.instance.GetString("海帕杰顿碎片");
                break;
            case ItemIdEnum.ShiZiXingJiaLuMuSuiPian:
                str = LanguageManager.instance.GetString("十字星伽鲁姆碎片");
                break;
        }
        return str;
    }

    void HandleRewardFromIMO(int imoType) {
        // Ids -3, -4 and -5 all lead to GetVideoAward, and any other id is ignored.
        switch (imoType) {
            case -3:
                this.GetVideoAward();
                break;
            case -4:
                this.GetVideoAward();
                break;
            case -5:
                this.GetVideoAward();
                break;
            default:
                break;
        }
    }

    #endregion
}
