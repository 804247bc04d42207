// Stand-in for the publisher SDK's month-gift service (LMonthGiftManager, MonthGiftCallbackParam): no month gift offered.
using UnityEngine;

public static class LMonthGiftManager
{
    public static bool GetHasMonthGift() => false;
    public static bool GetIsMonthGiftHasBuy() => false;
    public static void OnBuyMonthGiftButtonClick() => Debug.Log("LMonthGiftManager.OnBuyMonthGiftButtonClick");
}

public class MonthGiftCallbackParam
{
    public string title;
    public bool? answer;

    public void OnPlayerCallback(bool accepted)
    {
        answer = accepted;
        Debug.Log("MonthGiftCallbackParam.OnPlayerCallback " + accepted);
    }
}
