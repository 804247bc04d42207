// Stand-in for the publisher SDK's manager (LSDKManager): pause notice only logged.
using UnityEngine;

public class LSDKManager
{
    public class SdkInstance
    {
        public void OnGamePause() => Debug.Log("LSDKManager.OnGamePause");
    }

    public static readonly LSDKManager Instance = new LSDKManager();
    public SdkInstance sdkInstance = new SdkInstance();
}
