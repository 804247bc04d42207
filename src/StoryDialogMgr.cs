/*
 * Holds the story dialogues set in the Inspector and picks one for a chapter and position. A
 * dialogue is offered only while its saved flag in beShowDialogFlag is 0 and its beShow is false.
 * SetInit clears beShow; SetShowDialogFlag marks shown dialogues for good and writes every flag to
 * PlayerPrefs. Awake sizes the flag array, so the static save and load need Awake to have run.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogDetails
{
    //true表示左边，false表示右边
    public bool isLeft;
    public DialogRole roleType;
    public string dialogTx;
    public float delaytime = 5.0f;
}

[Serializable]
public class StoryDialog
{
    public int chapterI;
    /// <summary> 剧情所处位置 </summary>
    public DialogPath dialogPath;
    public DialogDetails[] dialogList;
    [NonSerialized]public bool beShow;
}

public class StoryDialogMgr : MonoBehaviour
{
    public static StoryDialogMgr self;

    public StoryDialog[] storyDialog;

    /// <summary> 通关后剧情不再弹出 </summary>
    public static int[] beShowDialogFlag;

    private void Awake()
    {
        self = this;

        beShowDialogFlag = new int[storyDialog.Length];

    }

    public StoryDialog beShowDialog(int chapterI, DialogPath dialogPath)
    {
        for (int i = 0; i < storyDialog.Length; i++)
        {
            // Returns the first match in array order, or null once none is left.
            if (chapterI == storyDialog[i].chapterI && dialogPath == storyDialog[i].dialogPath && beShowDialogFlag[i] == 0 && !storyDialog[i].beShow)
            {
                return storyDialog[i];
            }
        }

        return null;
    }
    /// <summary>
    /// 通关一关后将所有已打开的剧情对白初始化
    /// </summary>
    public void SetInit()
    {
        for (int i = 0; i < storyDialog.Length; i++)
        {
            storyDialog[i].beShow = false;
        }
    }

    /// <summary>
    /// 通关一关设置下次对白不再弹出此处剧情
    /// </summary>
    /// <param name="chapterI"></param>
    public void SetShowDialogFlag(int chapterI)
    {
        for (int i = 0; i < storyDialog.Length; i++)
        {
            // Matches chapterI + 1: called with 2, it flags the shown entries whose chapterI is 3.
            if (chapterI + 1 == storyDialog[i].chapterI && storyDialog[i].beShow)
            {
                beShowDialogFlag[i] = 1;
            }
        }
        SaveDialogFlag();
    }

    /// <summary> 保存剧情对白的flag </summary>
    public static void SaveDialogFlag()
    {
        for (int i = 0; i < beShowDialogFlag.Length; i++)
        {
            // One key per index, such as beShowDialogFlag0, so reordering storyDialog changes
            // which entry each saved flag applies to.
            PlayerPrefs.SetInt("beShowDialogFlag" + i, beShowDialogFlag[i]);
        }
    }

    /// <summary> 获取剧情对白的flag </summary>
    public static void GetDialogFlag()
    {
        for (int i = 0; i < beShowDialogFlag.Length; i++)
        {
            // A key never saved reads as 0, leaving that dialogue showable.
            beShowDialogFlag[i] = PlayerPrefs.GetInt("beShowDialogFlag" + i);
        }
    }

}
