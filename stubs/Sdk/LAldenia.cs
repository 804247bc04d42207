// Stand-in for the publisher SDK's account/portal entry (LAldenia): offline, no pages open.
using System;
using UnityEngine;

public class LAldenia
{
    public static readonly LAldenia Instance = new LAldenia();
    public string UID = "10000001";
    public bool IsHaveInternet = false;
    public Action<int> mailCountListener;

    public string getChannelID() => "0";
    public void GetAdPage() => Debug.Log("LAldenia.GetAdPage");
    public void OpenKefu() => Debug.Log("LAldenia.OpenKefu");
    public void SetMailCountListener(Action<int> callback) => mailCountListener = callback;
    public void ShowMailDialog(string type) => Debug.Log("LAldenia.ShowMailDialog " + type);

    public bool ShowActivityPage(bool force)
    {
        Debug.Log("LAldenia.ShowActivityPage " + force);
        return false;
    }
}
