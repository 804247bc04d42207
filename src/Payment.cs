/*
 * Item counts live in PlayerPrefs under one key per item id. Adding and using items write the new
 * count there and dispatch a count-change event carrying the signed change. Purchases go through
 * LPayment one unit at a time. Prices come from a JSON resource that is loaded on the first lookup
 * and then kept.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class Payment
{
    static Payment instance;
    Dictionary<string, LPayItem> payConfig;

    public static Payment Instance
    {
        get
        {
            if (instance == null) instance = new Payment();
            return instance;
        }
    }

    public static string CountKey(ItemIdEnum itemId)
    {
        // An item whose enum value is 7 uses the key "PayItem7Count".
        return "PayItem" + (int)itemId + "Count";
    }

    public PaymentItem GetItem(ItemIdEnum itemId)
    {
        return new PaymentItem(itemId);
    }

    public void AddItem(ItemIdEnum itemId, int count)
    {
        SetCount(itemId, GetItem(itemId).Count + count, count);
    }

    public bool UseItem(ItemIdEnum itemId, int count, ItemIdEnum forItem)
    {
        int have = GetItem(itemId).Count;
        // A negative amount or a shortfall returns false and leaves the count as it is.
        if (count < 0 || have < count) return false;
        SetCount(itemId, have - count, -count);
        return true;
    }

    void SetCount(ItemIdEnum itemId, int count, int change)
    {
        PlayerPrefs.SetInt(CountKey(itemId), count);
        LGameEventDispatcher.dispatchEvent("LItemCountChangeEvent", this, new LItemCountChangeEvent { itemId = (int)itemId, nums = change });
    }

    public void StartBuyItem(ItemIdEnum itemId, Action<PayResult, int, int> callback, bool showTip)
    {
        LPayment.Instance.Pay((int)itemId, 1, result =>
        {
            if (callback != null) callback(result, 1, (int)DealPayReason.CashReason);
        });
    }

    public LPayItem GetPayConfigItem(ItemIdEnum itemId, int count, DealPayReason reason)
    {
        if (payConfig == null)
            payConfig = JsonMapper.ToObject<Dictionary<string, LPayItem>>(Resources.Load<TextAsset>("Data/PayConfig").text);
        LPayItem price;
        // Ids are matched by enum name; an unlisted id yields an LPayItem with default fields.
        if (!payConfig.TryGetValue(itemId.ToString(), out price)) return new LPayItem();
        // Prices scale with count: 6 per unit times 3 gives 18.
        return new LPayItem { priceInRMB = price.priceInRMB * count, priceInDiamond = price.priceInDiamond * count };
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
