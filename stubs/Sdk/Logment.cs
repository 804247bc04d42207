// Stand-in for the analytics SDK (Logment): page events are only logged.
using UnityEngine;

public class Logment
{
    public static readonly Logment Instance = new Logment();

    public void SetPageLog(bool isEnter, string page, string action, string fromPage)
    {
        Debug.Log("Logment " + isEnter + " " + page + " " + action + " " + fromPage);
    }
}
