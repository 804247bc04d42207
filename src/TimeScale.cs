/*
 * Pause sets Time.timeScale to 0 and resume sets it to 1; paused means exactly 0.
 */
using UnityEngine;

public static class TimeScale
{
    public static void SetPause(bool pause)
    {
        Time.timeScale = pause ? 0 : 1;
    }

    public static bool GetCurIsPause()
    {
        return Time.timeScale == 0;
    }
}
