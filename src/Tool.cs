/*
 * Runs an action after a delay as a coroutine on a given MonoBehaviour, and sets one local
 * position axis on a transform.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Tool
{
    public static void SetCoroutine(MonoBehaviour mono, Action action, float delay, bool unscaled = false)
    {
        mono.StartCoroutine(Delay(action, delay, unscaled));
    }

    static IEnumerator Delay(Action action, float delay, bool unscaled)
    {
        // Unscaled time keeps counting while Time.timeScale is 0; WaitForSeconds does not.
        if (unscaled)
        {
            float end = Time.unscaledTime + delay;
            while (Time.unscaledTime < end) yield return null;
        }
        else
        {
            yield return new WaitForSeconds(delay);
        }
        // Never reached if the host object is disabled or destroyed, or its coroutines are stopped
        // first.
        action();
    }

    public static void SetLocalPositionX(this Transform t, float x)
    {
        Vector3 p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    public static void SetLocalPositionY(this Transform t, float y)
    {
        Vector3 p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }
}
