// Stand-in for the publisher's ad-video SDK (GMGSDK and its result codes): every video plays to the end unless a test sets TestAnswer.
using System;
using UnityEngine;

public enum PushType { NORMAL, NO_AD_SOURCE_HAVE_VIDEO }

public enum AdPlayResultCode { SUCCESS, VIP_JUMP, CD, DAY_MAX, NOT_SAME_VIDEO, FAILURE, SKIP, UNKNOWN_ERROR }

public static class GMGSDK
{
    public static AdPlayResultCode TestAnswer = AdPlayResultCode.SUCCESS;

    public static void ShowAdAndVideo(int pos, Action<bool, PushType, AdPlayResultCode, int> callback)
    {
        Debug.Log("GMGSDK.ShowAdAndVideo " + pos);
        callback(TestAnswer == AdPlayResultCode.SUCCESS, PushType.NORMAL, TestAnswer, 0);
    }
}
