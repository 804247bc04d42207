// Stand-in for the publisher SDK's billing (LPayment and its pay types): answers unpaid unless a test says otherwise.
using System;
using UnityEngine;

public enum PayResultCode { Success = 1, Fail = 2 }

public enum DealPayReason { CashReason = 1 }

public class PayResult
{
    public PayResultCode code;
}

public class LPayItem
{
    public int priceInRMB;
    public int priceInDiamond;
}

public class LPayment
{
    public class PaySDK
    {
        public bool IsCMCard, IsCUCard, IsSpecialUser;
    }

    public static readonly LPayment Instance = new LPayment();
    public PaySDK paySDK = new PaySDK();
    public PayResultCode TestAnswer = PayResultCode.Fail;

    public void Pay(int itemId, int count, Action<PayResult> callback)
    {
        Debug.Log("LPayment.Pay item " + itemId + " x" + count + " -> " + TestAnswer);
        callback?.Invoke(new PayResult { code = TestAnswer });
    }
}
