using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, on a PlayerPrefs file of the test's own.
static class Boot
{
    // scene, when given, edits the managers' prefabs before the start, as the scene's inspector would.
    public static void Start(bool freshPrefs = true, Action scene = null)
    {
        PlayerLoop.Reset();
        scene?.Invoke();
        if (freshPrefs)
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"));
        else
            PlayerPrefs.Save();
        PlayerPrefs.Reload();
        LPayment.Instance.TestAnswer = PayResultCode.Fail;
        GMGSDK.TestAnswer = AdPlayResultCode.SUCCESS;
        new GameObject("UIStart").AddComponent<UIStart>();
        PlayerLoop.Run(1f);
    }

    public static GameObject Panel(EnumUIType type) => Singleton<UIManager>.mInstance.GetUIObject(type);

    public static T Open<T>(EnumUIType type) where T : Component
    {
        Singleton<UIManager>.mInstance.OpenUI(type);
        PlayerLoop.Step();
        return Panel(type).GetComponent<T>();
    }
}
