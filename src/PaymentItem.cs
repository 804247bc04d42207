/*
 * Reads the item's count from PlayerPrefs on each access, giving 0 when it was never stored.
 */
using UnityEngine;

public class PaymentItem
{
    public readonly ItemIdEnum itemId;

    public PaymentItem(ItemIdEnum itemId)
    {
        this.itemId = itemId;
    }

    public int Count
    {
        get { return PlayerPrefs.GetInt(Payment.CountKey(itemId), 0); }
    }
}
