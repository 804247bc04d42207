/*
 * Runs one shop entry chosen by itemId. A click on btnBuy reaches OnClickBuy, which either starts
 * a store purchase through Payment, opens PanelGift, shows a rewarded video, or hands off to the
 * month-gift manager. Successful currency purchases add a fixed amount, show it through
 * DataManager.AwardGetShow and flash objBuyEffect. UpdateDisplay runs on every enable and after
 * every End, and decides per item whether the entry stays visible.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IMO;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One shop entry. Rewards are granted only when the payment result is Success, and End then refreshes
/// this entry and the whole shop. Entries that can no longer be bought hide themselves in
/// UpdateDisplay.
/// </summary>
public class ShopItem : MonoBehaviour {
    public Image imgItem;
    public ItemIdEnum itemId;
    public Button btnBuy;
    /// <summary>
    /// Awake keeps the first ShopItem to wake; later entries do not replace it.
    /// </summary>
    public static ShopItem _instance;

    public GameObject objBuyEffect;

    /// <summary>
    /// Reward list handed to AwardGetShow. Currency packs clear it and refill it with one entry,
    /// while OnePercentLiBao replaces it with a config list.
    /// </summary>
    public List<itemGet> itemGetNews = new List<itemGet>();

    /// <summary>
    /// 是不是有视频事件Flag
    /// </summary>
    bool isWatchedVideo;

    int imoRewardType;   //0金币 1钻石

    // Start is called before the first frame update
    void Start() {
        // Registers OnButtonClick for clicks on btnBuy through EventTriggerListener.
        EventTriggerListener.Get(btnBuy.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
    }

    private void OnEnable() {
        UpdateDisplay();
    }

    void OnButtonClick(GameObject go, object _args, params object[] _params) {
        // Only clicks on btnBuy start a purchase.
        if (go == btnBuy.gameObject) {
            OnClickBuy();
        }
    }

    /// <summary>
    /// Dispatches on itemId; ids without a case do nothing.
    /// </summary>
    public void OnClickBuy() {
        switch (itemId) {
            case ItemIdEnum.JinBi10000: {
                    // On Success this adds 20000 JinBi, shows it as a single reward entry,
                    // refreshes through End and plays the buy effect. The other currency packs
                    // below follow the same steps with their own amounts.
                    Payment.Instance.StartBuyItem(ItemIdEnum.JinBi10000, (payResult, num1, num2) => {
                        if (payResult.code == PayResultCode.Success) {
                            Payment.Instance.AddItem(ItemIdEnum.JinBi, 20000);
                            itemGetNews.Clear();
                            itemGet tmpItem = new itemGet();
                            tmpItem.itemEnum = ItemIdEnum.JinBi;
                            tmpItem.cnt = 20000;
                            itemGetNews.Add(tmpItem);
                            DataManager.Instance.AwardGetShow(itemGetNews);
                            End();

                            BuyEffect();
                        }
                    }, true);
                    break;
                }
            case ItemIdEnum.JinBi50000: {
                    Payment.Instance.StartBuyItem(ItemIdEnum.JinBi50000,
                        (payResult, num1, num2) => {
                            if (payResult.code == PayResultCode.Success) {
                                Payment.Instance.AddItem(ItemIdEnum.JinBi, 65000);

                                itemGetNews.Clear();
                                itemGet tmpItem = new itemGet();
                                tmpItem.itemEnum = ItemIdEnum.JinBi;
                                tmpItem.cnt = 65000;
                                itemGetNews.Add(tmpItem);
                                DataManager.Instance.AwardGetShow(itemGetNews);
                                End();

                                BuyEffect();
                            }
                        }, true);
                    break;
                }
            case ItemIdEnum.ZuanShi288: {
                    Payment.Instance.StartBuyItem(ItemIdEnum.ZuanShi288,
                        (payResult, num1, num2) => {
                            if (payResult.code == PayResultCode.Success) {
                                Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 165);

                                itemGetNews.Clear();
                                itemGet tmpItem = new itemGet();
                                tmpItem.itemEnum = ItemIdEnum.ZuanShi;
                                tmpItem.cnt = 165;
                                itemGetNews.Add(tmpItem);
                                DataManager.Instance.AwardGetShow(itemGetNews);
                                End();

                                BuyEffect();
                            }
                        }, true);
                    break;
                }
            case ItemIdEnum.ZuanShi888: {
                    Payment.Instance.StartBuyItem(ItemIdEnum.ZuanShi888,
                        (payResult, num1, num2) => {
                            if (payResult.code == PayResultCode.Success) {
                                Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 715);
                                itemGetNews.Clear();
                                itemGet tmpItem = new itemGet();
                                tmpItem.itemEnum = ItemIdEnum.ZuanShi;
                                tmpItem.cnt = 715;
                                itemGetNews.Add(tmpItem);
                                DataManager.Instance.AwardGetShow(itemGetNews);
                                End();

                                BuyEffect();
                            }
                        }, true);
                    break;
                }
            case ItemIdEnum.QuanJueSeLiBao:
                // Gift packs open PanelGift, initialise it with their gift number, and hand it
                // End.
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGift);
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGift).GetComponent<PanelGift>().Init(5, End);
                break;
            case ItemIdEnum.ChongWuDaLiBao:
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGift);
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGift).GetComponent<PanelGift>().Init(3, End);
                break;
            case ItemIdEnum.ShouChongLiBao:
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGift);
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGift).GetComponent<PanelGift>().Init(1, End);
                break;
            case ItemIdEnum.OnePercentLiBao:
                // Rewards come from giftDataConfig[5] and are added one by one through
                // AddGameItem. The saved isBuyOnePercent flag makes UpdateDisplay hide this entry,
                // and no buy effect is played.
                Payment.Instance.StartBuyItem(ItemIdEnum.OnePercentLiBao,
                   (payResult, num1, num2) => {
                       if (payResult.code == PayResultCode.Success) {
                           //发放物品
                           itemGetNews = DataManager.Instance.giftDataConfig[5];

                           for (int i = 0; i < itemGetNews.Count; i++) {
                               DataManager.Instance.AddGameItem(itemGetNews[i].itemEnum, itemGetNews[i].cnt);
                           }
                           DataManager.Instance.isBuyOnePercent = true;
                           DataManager.Instance.AwardGetShow(itemGetNews);
                           DataManager.Instance.SetSaveData();
                           End();
                       }
                   }, true);
                break;
            case ItemIdEnum.SaiLuoGift:
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGift);
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGift).GetComponent<PanelGift>().Init(12, End);
                break;
            case ItemIdEnum.JinBi150000: {
                    Payment.Instance.StartBuyItem(ItemIdEnum.JinBi150000,
                        (payResult, num1, num2) => {
                            if (payResult.code == PayResultCode.Success) {
                                Payment.Instance.AddItem(ItemIdEnum.JinBi, 150000);
                                itemGetNews.Clear();
                                itemGet tmpItem = new itemGet();
                                tmpItem.itemEnum = ItemIdEnum.JinBi;
                                tmpItem.cnt = 150000;
                                itemGetNews.Add(tmpItem);
                                DataManager.Instance.AwardGetShow(itemGetNews);
                                End();

                                BuyEffect();
                            }
                        }, true);
                    break;
                }
            case ItemIdEnum.ZuanShi1500: {
                    Payment.Instance.StartBuyItem(ItemIdEnum.ZuanShi1500,
                        (payResult, num1, num2) => {
                            if (payResult.code == PayResultCode.Success) {
                                Payment.Instance.AddItem(ItemIdEnum.ZuanShi, 1500);
                                itemGetNews.Clear();
                                itemGet tmpItem = new itemGet();
                                tmpItem.itemEnum = ItemIdEnum.ZuanShi;
                                tmpItem.cnt = 1500;
                                itemGetNews.Add(tmpItem);
                                DataManager.Instance.AwardGetShow(itemGetNews);
                                End();
                                BuyEffect();
                            }
                        }, true);
                    break;
                }
            case ItemIdEnum.ShopVideoCoin:
                // Once the counter reaches ShopVideoShowCntConfig, a tip from the DayCntNotEnough
                // string is shown and no video starts.
                if (DataManager.Instance.curShopJinBiVideoCnt >= DataManager.Instance.ShopVideoShowCntConfig) {
                    DataManager.Instance.panelShowTips.ShowWordTips(LanguageManager.instance.GetString("DayCntNotEnough"));
                    return;
                }
                IMOAds.THIS.CallShowVideoReward(-1);
                break;
            case ItemIdEnum.ShopVideoDiamond:
                if (DataManager.Instance.curShopZuanShiVideoCnt >= DataManager.Instance.ShopVideoShowCntConfig) {
                    DataManager.Instance.panelShowTips.ShowWordTips(LanguageManager.instance.GetString("DayCntNotEnough"));
                    return;
                }
                IMOAds.THIS.CallShowVideoReward(-10);
                break;
            case ItemIdEnum.HuangJinVIP:
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGift);
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGift).GetComponent<PanelGift>().Init(4, End);
                break;
            case ItemIdEnum.BaiYinVIP:
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGift);
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGift).GetComponent<PanelGift>().Init(2, End);
                break;
            case ItemIdEnum.MonthGift:
                LMonthGiftManager.OnBuyMonthGiftButtonClick();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Looks up PanelShop through UIManager on each call rather than holding a reference.
    /// </summary>
    public void End() {
        UpdateDisplay();
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelShop).GetComponent<PanelShop>().UpdateDisplay();
    }

    public void BuyEffect() {
        // The flash is shown only while PanelShop's currentIndex is at most 1.
        if(Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelShop).GetComponent<PanelShop>().currentIndex > 1) {
            return;
        }

        objBuyEffect.gameObject.SetActive(true);
        // Hides the effect after Tool.SetCoroutine's delay of 1. If the entry is deactivated first,
        // OnDisable hides it instead.
        Tool.SetCoroutine(this, () => {
            if (gameObject.activeInHierarchy) {
                objBuyEffect.gameObject.SetActive(false);
            }
            
        }, 1);

    }
    public void UpdateDisplay() {
        switch (itemId) {
            // Plain currency and video entries are never hidden here.
            case ItemIdEnum.JinBi10000:
                break;
            case ItemIdEnum.JinBi50000:
                break;
            case ItemIdEnum.ZuanShi288:
                break;
            case ItemIdEnum.ZuanShi888:
                break;
            case ItemIdEnum.QuanJueSeLiBao:
                // The all-character pack stays on sale only while it is unbought and at least one
                // of player slots 0, 2, 3 and 4 is not owned.
                if (!(bool)DataManager.Instance.isBuyQuanJueSeLiBao
                    && (!DataManager.Instance._savePlayers[0].isHave
                        || !DataManager.Instance._savePlayers[2].isHave
                        || !DataManager.Instance._savePlayers[3].isHave
                        || !DataManager.Instance._savePlayers[4].isHave)) {
                    break;
                }

                // Reaching here unbought means all four are already owned, so the pack is marked
                // bought and saved before the entry hides.
                if (!(bool)DataManager.Instance.isBuyQuanJueSeLiBao) {
                    DataManager.Instance.isBuyQuanJueSeLiBao = true;
                    DataManager.Instance.SetSaveData();
                }
                gameObject.SetActive(false);
                break;
            case ItemIdEnum.ChongWuDaLiBao:
                // Hidden once pets 0, 1 and 2 are all owned.
                if ((bool)DataManager.Instance._savePets[0].isHave
                    && (bool)DataManager.Instance._savePets[1].isHave
                    && (bool)DataManager.Instance._savePets[2].isHave) {
                    gameObject.SetActive(false);
                }
                break;
            case ItemIdEnum.ShouChongLiBao:
                // Hidden once hasCharge is set.
                if (DataManager.Instance.hasCharge == false) {
                    break;
                } else {
                    gameObject.SetActive(false);
                }

                break;
            case ItemIdEnum.OnePercentLiBao:
                // Shown only while unbought and while isShopShowOnePercent is on.
                if ((bool)DataManager.Instance.isBuyOnePercent == false && DataManager.Instance.isShopShowOnePercent) {
                    break;
                } else {
                    gameObject.SetActive(false);
                }
                break;
            case ItemIdEnum.SaiLuoGift:
                // Hidden once player 1, hallow 4 and weapon 1 of player 1 are all owned.
                if (DataManager.Instance._savePlayers[1].isHave == true
                    && (bool)DataManager.Instance._saveHallows[4].isHave == true
                    && (bool)DataManager.Instance._savePlayers[1].saveWeapons[1].isHave == true) {

                    gameObject.SetActive(false);
                }
                break;
            case ItemIdEnum.JinBi150000:
                break;
            case ItemIdEnum.ZuanShi1500:
                break;
            case ItemIdEnum.ShopVideoCoin:
                break;
            case ItemIdEnum.ShopVideoDiamond:
                break;
            case ItemIdEnum.HuangJinVIP:
                // The two VIP entries hide once their own flag, isVipzz or isVipby, is set.
                if (DataManager.Instance.isVipzz == false) {
                    break;
                } else {
                    gameObject.SetActive(false);
                }
                break;
            case ItemIdEnum.BaiYinVIP:
                if (DataManager.Instance.isVipby == false) {
                    break;
                } else {
                    gameObject.SetActive(false);
                }
                break;
            case ItemIdEnum.MonthGift:
                // Shown only while a month gift exists and has not been bought.
                if (LMonthGiftManager.GetHasMonthGift() == true && LMonthGiftManager.GetIsMonthGiftHasBuy() == false) {
                    break;
                } else {
                    gameObject.SetActive(false);
                }
                break;
            default:
                break;
        }
    }


    private void OnDisable() {
        // Turns the flash off so it is not still showing when the entry is enabled again.
        objBuyEffect.gameObject.SetActive(false);
    }

    void HandleIMORewardShopItem(int imoType) {
    }

    void HandleVideoClose() {

    }
    private void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }

}
