/*
 * Runs the main menu screen. On each enable it hides the menu content and plays the "chuchang"
 * intro animation, but only until the player has pressed start once. It then switches to the
 * "xunhuan" loop and reveals the buttons. When the device is online it requests the ad page once
 * per panel instance; offline, it shows the offline panel once, tracked on DataManager. A back
 * handler is pushed onto UIManager's PanelAction list on enable and the last entry is popped on
 * disable, so that list works as a stack whose top entry belongs to the front panel. The button
 * handlers log the click and switch to other panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class PanelMain : MonoBehaviour
{
    //开始按钮
    public Button btnShowButton;
    public SkeletonAnimation spineAnim;
    public GameObject obj_Others;
    public GameObject[] allButton;//所有按钮

    /// <summary>
    /// OnEnable sets this to zero once the main menu has been passed, so no intro delay remains.
    /// </summary>
    public float waitTime; //出场动画结束后等待时间
    public Text mainmenu_ID;
    bool isShowAdPage;//IOS审核显示广告页是否显示过
    public Transform panelOnline;
    public Transform panelCode;
    public Transform panelCode4399;
    public Transform mailTips;

    public AudioClip baDaoAudio;

    /// <summary>
    /// Seconds after the intro starts before baDaoAudio plays, passed as the delay to
    /// Tool.SetCoroutine.
    /// </summary>
    public float baDaoDelayTime = 0.5f;

    public Text activityText;
    public RectTransform activityRect;

    void Awake()
    {

        mainmenu_ID.text = string.Format(LanguageManager.instance.GetString("用户编号:{0}"), LAldenia.Instance.UID);


        // The mail tip is visible exactly while the reported mail count is above zero.
        LAldenia.Instance.SetMailCountListener((num) =>
        {
            if (num > 0)
            {
                mailTips.gameObject.SetActive(true);
            }
            else
            {
                mailTips.gameObject.SetActive(false);
            }
        });
        // Awake runs once per instance, so the ad page flag resets only when this panel object is
        // created again, not on each enable.
        isShowAdPage = false;
        DataManager.Instance.OpenScreenAdvertisement(1);
    }

    void OnEnable()
    {
        // Both are hidden here so that Init can reveal the animation first and the buttons last.
        obj_Others.SetActive(false);
        spineAnim.gameObject.SetActive(false);
        if (Singleton<Version>.mInstance.hadPassMain)
        {
            waitTime = 0;
        }
        StartCoroutine(Init());

        // Pushes this panel's back action; OnDisable pops the last entry, which assumes no other
        // panel pushed after this one.
        Singleton<UIManager>.mInstance.PanelAction.Add(() =>
        {
            OnClickExit();
        });

        if (DataManager.Instance.isPassStartCG)
        {
            DataManager.Instance.selectChapterI = 0;
        }
    }

    // Use this for initialization
    void Start()
    {

        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelLoading);
    }

    IEnumerator Init()
    {
        // Buttons stay hidden through the whole intro so nothing can be clicked until it finishes.
        for (int i = 0; i < allButton.Length; i++)
        {
            allButton[i].SetActive(false);
        }
        spineAnim.gameObject.SetActive(true);


        // hadPassMain is set in OnClickStart, so the intro and its sound play only until the
        // player first presses start.
        if (!Singleton<Version>.mInstance.hadPassMain)
        {
            spineAnim.AnimationName = "chuchang";
            Tool.SetCoroutine(this, () =>
            {
                if (baDaoAudio)
                {
                    SoundManager.self.SetEffectAC(baDaoAudio);
                }
            }, baDaoDelayTime, false);
            yield return new WaitForSeconds(waitTime);
        }

        spineAnim.AnimationName = "xunhuan";
        Debug.LogError("*****显示按钮Order=" + obj_Others.GetComponent<Canvas>().sortingOrder + "*****");
        obj_Others.SetActive(true);
        // 判断是否要弹出广告页 
        if (LAldenia.Instance.IsHaveInternet)
        {
            if (!isShowAdPage) { isShowAdPage = true; LAldenia.Instance.GetAdPage(); }
        }
        else
        {
            // The flag lives on DataManager, so the offline panel appears once even if the menu is
            // opened again.
            if (!DataManager.Instance.isShowOnLine)
            {
                DataManager.Instance.isShowOnLine = true;
                panelOnline.gameObject.SetActive(true);
            }
        }
        for (int i = 0; i < allButton.Length; i++)
        {
            allButton[i].SetActive(true);
        }
    }

    public void OnClickStart()
    {
        Logment.Instance.SetPageLog(false, "开始界面", "开始游戏", Singleton<UIManager>.mInstance.beforePanelName);

        SoundManager.self.SetEffectAC(SoundManager.self.start);

        // The first press records that the start CG has been passed and saves; both branches then
        // close this panel and open role selection.
        if (!DataManager.Instance.isPassStartCG)
        {
            DataManager.Instance.isPassStartCG = true;
            DataManager.Instance.SetSaveData();
            Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelMain);
            Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectAoteman);
        }
        else
        {
            Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelMain);
            Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectAoteman);
        }
        Singleton<Version>.mInstance.hadPassMain = true;
    }

    /// <summary>
    /// 是否显示开始界面的按钮
    /// </summary>
    /// <param name="isShow"></param>
    public void OnClickShowButton(bool isShow)
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        this.btnShowButton.gameObject.SetActive(isShow);
    }

    public void OnClickSetting()
    {
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGameSetting);
    }

    //退出游戏
    public void OnClickExit()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Payment.Instance.ExitGame();
    }

    private void OnDisable()
    {
        // The count check avoids removing from an empty list if something else already cleared it.
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    public void OnClickService()
    {
        LAldenia.Instance.OpenKefu();
    }
    public void OnClickConvert()
    {
        panelCode.gameObject.SetActive(true);
    }

    public void OnClickConvert4399()
    {
        Logment.Instance.SetPageLog(false, "开始界面", "兑换4399", Singleton<UIManager>.mInstance.beforePanelName);
        panelCode4399.gameObject.SetActive(true);
    }

    public void OnClickEmail()
    {
        LAldenia.Instance.ShowMailDialog("normal");
    }

    public void OnClickActivity()
    {
        // ShowActivityPage reports whether a page opened; if not, the fallback message depends on
        // whether there is internet.
        bool isActivityOpen = LAldenia.Instance.ShowActivityPage(false);
        if (!isActivityOpen)
        {
            if (LAldenia.Instance.IsHaveInternet)
            {
                activityRect.gameObject.SetActive(true);
                activityText.text = LanguageManager.instance.GetString("活动暂未开启，敬请期待");
            }
            else
            {
                activityRect.gameObject.SetActive(true);
                activityText.text = LanguageManager.instance.GetString("数据异常，请检查你的网络");
            }
        }
    }

    /// <summary>
    /// 切换账号按钮
    /// </summary>
    public void OnClickLogin()
    {
        Logment.Instance.SetPageLog(false, "开始界面", "登录按钮", Singleton<UIManager>.mInstance.beforePanelName);
        Canvas3DManager.Instance.ChangeCamera(1);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelMain);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSevenLogin);
    }
}
