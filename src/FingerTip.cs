/*
 * Pulses the scale from 1 down to 0.8 and back once per second of unscaled time, so it keeps
 * moving while the game is paused.
 */
using UnityEngine;

public class FingerTip : MonoBehaviour
{
    float startTm;

    public void SetFinger(TipInfo tipInfo)
    {
        startTm = Time.unscaledTime;
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);
    }

    void Update()
    {
        float s = 1f - 0.2f * Mathf.PingPong((Time.unscaledTime - startTm) * 2f, 1f);
        transform.localScale = new Vector3(s, s, 1f);
    }
}
