using UnityEngine;

public class InitSet : MonoBehaviour
{
    public static InitSet instance;

    public bool isPassAllChapter;
    public bool isCUChannel;
    // Month card offer: its name and monthly price in yuan.
    public string title = "月卡";
    public int money = 30;

    void Awake()
    {
        instance = this;
    }
}
