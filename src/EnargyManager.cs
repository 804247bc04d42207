/*
 * Keeps a counter that regains one point per 300 seconds of real time up to MAX_NUM, stored in
 * PlayerPrefs with the time the last point was credited. Every read, write and timer query first
 * calls Recover, which credits whole elapsed periods; each change is saved and the Top panel
 * refreshed.
 */
using System;
using UnityEngine;

public class EnargyManager : MonoBehaviour
{
    public static EnargyManager self;
    public int MAX_NUM = 30;
    const int RecoverSeconds = 300;
    int curEnargy;
    long lastRecoverTime;
    long startUnixTime;
    float startRealtime;

    public int CurEnargy
    {
        get
        {
            Recover();
            return curEnargy;
        }
        set
        {
            Recover();
            // Values below zero are clamped to 0; values above MAX_NUM are stored as given.
            curEnargy = Mathf.Max(0, value);
            Save();
        }
    }

    long Now
    {
        // UTC seconds taken once in Awake plus real time elapsed since, so the device clock is
        // read only at wake.
        get { return startUnixTime + (long)(Time.realtimeSinceStartup - startRealtime); }
    }

    void Awake()
    {
        self = this;
        startUnixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        startRealtime = Time.realtimeSinceStartup;
        curEnargy = PlayerPrefs.GetInt("CurEnargy", MAX_NUM);
        // With no stored time, as on a first run, the timer starts now.
        if (!long.TryParse(PlayerPrefs.GetString("EnargyRecoverTime", ""), out lastRecoverTime)) lastRecoverTime = Now;
        Recover();
    }

    public void AddEnargy(int num)
    {
        CurEnargy += num;
    }

    public string getSubTime()
    {
        Recover();
        if (curEnargy >= MAX_NUM) return "00:00";
        // Example: 70 s since the last credit leaves 230, shown as 03:50.
        long left = RecoverSeconds - (Now - lastRecoverTime);
        return string.Format("{0:D2}:{1:D2}", left / 60, left % 60);
    }

    void Recover()
    {
        long now = Now;
        // While full, or if the saved time lies ahead of now, the timer restarts at now, so time
        // spent full never counts.
        if (curEnargy >= MAX_NUM || now < lastRecoverTime)
        {
            lastRecoverTime = now;
            return;
        }
        long points = (now - lastRecoverTime) / RecoverSeconds;
        if (points <= 0) return;
        curEnargy = (int)Math.Min(MAX_NUM, curEnargy + points);
        // Keeps the remainder: 650 s elapsed credits 2 points and moves the time on by 600,
        // leaving 50 s toward the next.
        lastRecoverTime = curEnargy >= MAX_NUM ? now : lastRecoverTime + points * RecoverSeconds;
        Save();
    }

    void Save()
    {
        PlayerPrefs.SetInt("CurEnargy", curEnargy);
        PlayerPrefs.SetString("EnargyRecoverTime", lastRecoverTime.ToString());
        GameObject top = Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.Top);
        if (top != null) top.GetComponent<TopCompent>().showTopData();
    }
}
