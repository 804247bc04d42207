/*
 * Logs message to the Unity console only when show is true.
 */
using UnityEngine;

public static class DebugUtil
{
    public static void Info(object message, bool show)
    {
        if (show) Debug.Log(message);
    }
}
