/*
 * Shows a gift's awards from DataManager.giftDataConfig and its RMB price, and buys it through
 * Payment. The gift id maps to the item id used for price and payment, and any id other than 1, 2,
 * 3, 4 or 12 maps to QuanJueSeLiBao. After a successful payment the awards are added and saved,
 * the panel closes, the awards are shown, and the end action runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelGift : MonoBehaviour
{
    public Item[] items;
    public Text textPrice;
    int giftId;
    ItemIdEnum itemId;
    Action end;

    void OnEnable()
    {
        Singleton<UIManager>.mInstance.PanelAction.Add(OnClickBack);
    }

    void OnDisable()
    {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    public void Init(int giftId, Action end)
    {
        this.giftId = giftId;
        this.end = end;
        itemId = GetGiftItem(giftId);
        List<itemGet> awards = DataManager.Instance.giftDataConfig[giftId];
        for (int i = 0; i < items.Length; i++)
        {
            items[i].gameObject.SetActive(i < awards.Count);
            if (i < awards.Count) items[i].SetInit(awards[i].itemEnum, awards[i].cnt);
        }
        // The price format string is itself looked up as a language key, so without an entry the
        // key text is used as the format.
        textPrice.text = string.Format(LanguageManager.instance.GetString("{0}元"), Payment.Instance.GetPayConfigItem(itemId, 1, DealPayReason.CashReason).priceInRMB);
    }

    public void OnClickBuy()
    {
        // Copies are taken now, so the payment callback grants this gift even if Init runs again
        // before it answers.
        int id = giftId;
        Action after = end;
        Payment.Instance.StartBuyItem(itemId, (payResult, num, payType) =>
        {
            // Any other result changes nothing and leaves the panel open.
            if (payResult.code != PayResultCode.Success) return;
            List<itemGet> awards = DataManager.Instance.giftDataConfig[id];
            foreach (itemGet award in awards) DataManager.Instance.AddGameItem(award.itemEnum, award.cnt);
            DataManager.Instance.SetSaveData();
            Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelGift);
            DataManager.Instance.AwardGetShow(awards);
            if (after != null) after();
        }, true);
    }

    public void OnClickBack()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelGift);
    }

    static ItemIdEnum GetGiftItem(int giftId)
    {
        switch (giftId)
        {
            case 1: return ItemIdEnum.ShouChongLiBao;
            case 2: return ItemIdEnum.BaiYinVIP;
            case 3: return ItemIdEnum.ChongWuDaLiBao;
            case 4: return ItemIdEnum.HuangJinVIP;
            case 12: return ItemIdEnum.SaiLuoGift;
            default: return ItemIdEnum.QuanJueSeLiBao;
        }
    }
}
