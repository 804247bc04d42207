// Stand-in for the publisher's ad-video SDK (GMGSDK and its result codes): every video plays to the end.
using System;
using UnityEngine;

public enum PushType { NORMAL, NO_AD_SOURCE_HAVE_VIDEO }

public enum AdPlayResultCode { SUCCESS, VIP_JUMP, CD, DAY_MAX, NOT_SAME_VIDEO, FAILURE, SKIP, UNKNOWN_ERROR }

public static class GMGSDK
{
    public static void ShowAdAndVideo(int pos, Action<bool, PushType, AdPlayResultCode, int> callback)
    {
        Debug.Log("GMGSDK.ShowAdAndVideo " + pos);
        callback(true, PushType.NORMAL, AdPlayResultCode.SUCCESS, 0);
    }
}
