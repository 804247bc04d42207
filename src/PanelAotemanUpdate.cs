/*
 * Drives the upgrade view for the fighter at index DataManager.Instance.curPlayerI. It shows that
 * fighter's portrait, name, level, buy or level-up buttons and the cost of the next step, and it
 * animates a six-digit combat-power readout whenever the computed power changes. OnEnable sets
 * powerNum, powerNumNow and powerBefore to the same value, and UpdateDisplay first runs after a
 * 0.7 s delay. SwitchPower recomputes the power and, if it changed, ChangingPower steps
 * powerNumNow toward powerNum each frame, redrawing the digits through UpdatePower. Single
 * level-ups are passed to panelSelectAoteman. A paid max-level path rewrites the saved level and
 * stage from config, saves them, and plays a star animation before refreshing.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelAotemanUpdate : MonoBehaviour
{
    public PanelSelectAoteman panelSelectAoteman;

    public Prosperity prosperity;

    public Transform team;

    public Button btnLevelUp;

    public Button btnLevelMax;

    public Button btnBuy;

    public Text textName;
    public Text textLevel;

    public Image imgPortrait;
    public Sprite[] spPortrait;

    public Image imgSab;
    public Sprite[] spSab;

    public Image imgKuang;
    public Sprite[] spKuang;

    public Transform tfAotemanUpdateCost;

    public Text textPetName;
    public Text textPetContent;

    public GameObject updateContent;

    [Space(20)]
    public GameObject gObjFight;
    public GameObject objUpPower;
    public GameObject objDownPower;
    /// <summary>
    /// Digit images for the power readout, with index 0 as the ones digit; UpdatePower touches
    /// indexes 0 to 5, so at least six are needed.
    /// </summary>
    public Image[] imgFightNum;
    bool isDisplayGrade;
    /// <summary>
    /// powerNum is the target value read from DataManager.fighterPower, and powerNumNow is the
    /// value currently drawn, which steps toward the target.
    /// </summary>
    int powerNum;
    int powerNumNow;
    int powerBefore;

    // 点击动画延迟
    float saveTime;

    // 从哪里开始变化力量值
    [System.NonSerialized]
    public static int beforeAtmI; // 从哪个角色开始变化

    //升级、进阶花费显示框
    [Space(20)]
    public GameObject gObjCoin;
    public GameObject gObjCrystal;
    public GameObject gObjDiamond;
    public Text textCoin;
    public Text textCryStal;
    public Text textDiamond;
    public Text textLevelUp;

    void OnEnable()
    {
        // DisplayProsperity hides the content for 0.7 s and then calls UpdateDisplay, so the first
        // full refresh arrives after that delay.
        StartCoroutine(DisplayProsperity());

        // GetPower runs before fighterPower is read. All three power fields start equal, so
        // opening the panel plays no count animation.
        DataManager.Instance.GetPower();
        powerNum = DataManager.fighterPower[DataManager.Instance.curPlayerI];
        powerNumNow = powerNum;
        powerBefore = powerNum;

        // The power readout is shown for 1.7 s after the panel opens, then hidden again.
        gObjFight.SetActive(true);

        Tool.SetCoroutine(this, () =>
        {
            gObjFight.SetActive(false);
        }, 1.7f);

        UpdatePower();

        // Pushes a back handler. OnDisable pops the last entry, which is this one only if nothing
        // else was pushed after it.
        Singleton<UIManager>.mInstance.PanelAction.Add(() =>
        {
            panelSelectAoteman.OnClickBack();
        });
    }

    void OnDisable()
    {
        // The count check keeps RemoveAt from being called with index -1 on an empty list.
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
        {
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(
                Singleton<UIManager>.mInstance.PanelAction.Count - 1);
        }
    }

    IEnumerator DisplayProsperity()
    {
        updateContent.SetActive(false);
        yield return new WaitForSeconds(0.7f);
        updateContent.SetActive(true);
        UpdateDisplay();
    }

    // Use this for initialization
    void Start()
    {
        DataManager.Instance.GetPower();
        // A fighter that is not owned shows only the buy button. UpdateDisplay applies the same
        // rule again on every refresh.
        if (DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].isHave)
        {
            btnBuy.gameObject.SetActive(false);
        }
        else
        {
            btnBuy.gameObject.SetActive(true);
            btnLevelUp.gameObject.SetActive(false);
            btnLevelMax.gameObject.SetActive(false);
        }
    }

    //查看力量值
    public void OnClickPoint()
    {
    }

    /// <summary>
    /// OnClickBefore and OnClickNext behave the same: they recompute power (animating the readout
    /// if it changed) and refresh the view for whatever fighter curPlayerI points to now.
    /// </summary>
    public void OnClickBefore()
    {
        SwitchPower();
        UpdateDisplay();
    }

    public void OnClickNext()
    {
        SwitchPower();
        UpdateDisplay();
    }

    //單次升級
    public void OnClickLevelUp()
    {
        // Clicks within 0.7 s of the last accepted one are ignored. Unscaled time is used, so a
        // changed timeScale does not affect this.
        if (Time.unscaledTime - saveTime < 0.7f)
        {
            return;
        }

        SoundManager.self.SetPlaySpeakAC(SoundManager.self.upgrade);

        saveTime = Time.unscaledTime;
        // The prosperity view is flagged as being in a level-up before the upgrade is requested.
        prosperity.isInLevelUp = true;

        LevelUp(1);
    }

    /// <summary>
    /// Forwards the level count unchanged to panelSelectAoteman.RoleLevelUp.
    /// </summary>
    void LevelUp(int i)
    {
        panelSelectAoteman.RoleLevelUp(i);
    }

    //冲等级
    public void OnClickLevelMax()
    {
        // When savePassChapterI equals 2, the tutorial finger is hidden before the purchase
        // starts.
        if ((int)DataManager.Instance.savePassChapterI == 2)
        {
            DataManager.Instance.HideFinger();
        }

        Payment.Instance.StartBuyItem(ItemIdEnum.YiJianManJi, (payResult, num, payType) =>
        {
            // Only a successful purchase result does anything. Any other code leaves the data and
            // the view untouched.
            if (payResult.code == PayResultCode.Success)
            {
                SoundManager.self.SetEffectAC(SoundManager.self.upgrade);
                // The config row is indexed by the current saved level, and the upgrade runs only
                // while the level is below that row's levelLimit.
                if ((int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level <
                    ConfigData.Instance()
                        .roleConfigData[DataManager.Instance.curPlayerI][
                            DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level]
                        .levelLimit)
                {
                    // The old stage is captured before it is overwritten, so MaxStar can animate
                    // from it.
                    int beforeStageI =
                        (int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].stageI;
                    DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level =
                        ConfigData.Instance()
                            .roleConfigData[DataManager.Instance.curPlayerI][
                                DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level]
                            .levelLimit;
                    // The level was overwritten just above, so stars come from the config row of
                    // the new level. Swapping these two steps would read the old row.
                    DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].stageI =
                        ConfigData.Instance()
                            .roleConfigData[DataManager.Instance.curPlayerI][
                                DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level]
                            .stars;
                    // The order is save, recompute power, then show PanelGetNew. Its callback
                    // hides the level buttons and starts the star animation.
                    DataManager.Instance.SetSaveData();
                    DataManager.Instance.GetPower();
                    Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGetNew);
                    Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>()
                        .Init(1, () =>
                        {
                            btnLevelUp.gameObject.SetActive(false);
                            btnLevelMax.gameObject.SetActive(false);
                            // beforeAtmI records which fighter was upgraded. After 1.5 s, the
                            // power count plays only if that fighter is still selected.
                            beforeAtmI = DataManager.Instance.curPlayerI;
                            StartCoroutine(prosperity.MaxStar(beforeStageI, () =>
                            {
                                UpdateDisplay();
                                Tool.SetCoroutine(this, () =>
                                {
                                    if (beforeAtmI == DataManager.Instance.curPlayerI)
                                    {
                                        SwitchPower();
                                    }
                                }, 1.5f);
                            }));
                        });
                }
                else
                {
                    // Already at the limit: the purchase succeeded, but the view is only
                    // refreshed.
                    UpdateDisplay();
                }
            }
        }, true);
        // The page event is logged as soon as the purchase is started, whatever its later result.
        Logment.Instance.SetPageLog(false, "角色界面", "一键满级", Singleton<UIManager>.mInstance.beforePanelName);
    }

    public void OnclickProsperity()
    {
        // The prosperity and team views are toggled so that exactly one of them is visible.
        prosperity.gameObject.SetActive(true);
        team.gameObject.SetActive(false);
    }

    public void OnclickTeam()
    {
        prosperity.gameObject.SetActive(false);
        team.gameObject.SetActive(true);
    }
    void UpdateLevelData()
    {

    }

    //刷新显示
    public void UpdateDisplay()
    {
        if (DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].isHave) //当前角色已经购买
        {
            btnBuy.gameObject.SetActive(false);

            // At levelLimit both level buttons are hidden. Otherwise the cost box shows the price
            // of the next step.
            if ((int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level ==
                ConfigData.Instance()
                    .roleConfigData[DataManager.Instance.curPlayerI][
                        DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level].levelLimit)
            {
                btnLevelUp.gameObject.SetActive(false);
                btnLevelMax.gameObject.SetActive(false);
            }
            else
            {
                btnLevelUp.gameObject.SetActive(true);
                btnLevelMax.gameObject.SetActive(true);

                // Cost priority: a crystal cost above 0 marks an advancement step and shows the
                // crystal box. Otherwise a diamond cost above 0 shows the diamond box. Otherwise
                // the coin box shows, reading free when the coin cost is 0. Example: crystal 0,
                // diamond 0, coin 500 shows the coin box with "500".
                Hero_Data data = ConfigData.Instance().roleConfigData[DataManager.Instance.curPlayerI][
                    DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level];
                //花费金币显示
                if (data.costCrystal > 0) //进阶
                {
                    gObjCoin.SetActive(false);
                    gObjCrystal.SetActive(true);
                    gObjDiamond.SetActive(false);
                    textLevelUp.text = LanguageManager.instance.GetString("进 阶");
                    textCryStal.text = data.costCrystal.ToString();
                }
                else
                {
                    gObjCrystal.SetActive(false);
                    textLevelUp.text = LanguageManager.instance.GetString("升 级");
                    if (data.costDaimond > 0)
                    {
                        gObjCoin.SetActive(false);
                        gObjDiamond.SetActive(true);
                        textDiamond.text = data.costDaimond.ToString();
                    }
                    else
                    {
                        gObjCoin.SetActive(true);
                        gObjDiamond.SetActive(false);
                        if (data.costCoin > 0)
                        {
                            textCoin.text = data.costCoin.ToString();
                        }
                        else
                        {
                            textCoin.text = LanguageManager.instance.GetString("免费");
                        }
                    }
                }
            }
        }
        else //还没购买
        {
            btnBuy.gameObject.SetActive(true);
            btnLevelUp.gameObject.SetActive(false);
            btnLevelMax.gameObject.SetActive(false);
        }

        DataManager.Instance.GetPower();

        // spPortrait is indexed by fighter index, so it needs one sprite per fighter.
        imgPortrait.sprite = spPortrait[DataManager.Instance.curPlayerI];
        // The name comes from the config row for the current level, with a fixed substring and its
        // localized form removed.
        textName.text = string.Format("{0}", ConfigData.Instance().roleConfigData[DataManager.Instance.curPlayerI][(int)DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level].name.Replace("奥特曼", string.Empty).Replace(LanguageManager.instance.GetString("奥特曼"), string.Empty));
        textLevel.text = string.Format(LanguageManager.instance.GetString("等级") + ":{0}", DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].level);
        prosperity.UpdateProsperity();
        // Fighter 1 and every index above 2 use slot 2; fighters 0 and 2 use slot 1. Slot 0 is
        // never chosen here.
        if (DataManager.Instance.curPlayerI == 1 ||
            DataManager.Instance.curPlayerI > 2)
        {
            imgSab.sprite = spSab[2];
            imgKuang.sprite = spKuang[2];
        }
        else
        {
            imgSab.sprite = spSab[1];
            imgKuang.sprite = spKuang[1];
        }

        SelectManager.self.UpdateWeapon();
    }

    public void SwitchPower()
    {
        // The shown value jumps to the previous target before the new one is read. Example: drawn
        // 1200 while counting to 1500, new power 1800: the display jumps to 1500, then counts to
        // 1800.
        powerNumNow = powerNum;
        powerBefore = powerNum;
        DataManager.Instance.GetPower();
        powerNum = DataManager.fighterPower[DataManager.Instance.curPlayerI];

        // No animation starts when the power is unchanged.
        if (powerNum != powerNumNow)
        {
            StartCoroutine(ChangingPower());
        }
    }

    IEnumerator ChangingPower()
    {
        // When the values are equal, both arrows keep their previous state.
        if (powerNum > powerNumNow)
        {
            objUpPower.SetActive(true);
            objDownPower.SetActive(false);
        }
        else if (powerNum < powerNumNow)
        {
            objUpPower.SetActive(false);
            objDownPower.SetActive(true);
        }

        gObjFight.SetActive(true);

        Tool.SetCoroutine(this, () =>
        {
            gObjFight.SetActive(false);
        }, 1.7f);

        // The difference is spread over about 0.7 s worth of frames. Example: difference 3000 at
        // deltaTime 1/60 gives 42 frames, so 71 per frame. Steps between -2 and 2 are raised to 3
        // (or -3) so small changes still finish quickly.
        var speed = (int)((powerNum - powerNumNow) / (0.7f / Time.deltaTime));
        if (speed <= 2 && speed >= -2)
        {
            speed = powerNum - powerNumNow <= 0 ? -3 : 3;
        }
        // The loop ends at the target clamped to 0..999999. UpdatePower clamps powerNumNow to the
        // same range, so an out-of-range target still ends the loop.
        while (powerNumNow != Mathf.Clamp(powerNum, 0, 999999))
        {
            // A negative product means the next step would cross the target, so the step is cut to
            // the exact remainder. Example: now 1490, target 1500, speed 71 gives 10 × -61 < 0, so
            // the step becomes 10.
            if ((powerNum - powerNumNow) * (powerNum - (speed + powerNumNow)) < 0)
            {
                speed = powerNum - powerNumNow;
            }

            powerNumNow = powerNumNow + speed;

            UpdatePower();
            yield return null;
        }
    }

    //刷新战力数值
    void UpdatePower()
    {
        //1.小于0强制显示为0
        //2.均不超过999999
        if (powerNumNow > 999999)
        {
            powerNumNow = 999999;
        }
        else if (powerNumNow < 0)
        {
            powerNumNow = 0;
        }

        // All six digits are hidden first, so a shorter number leaves no stale high digits.
        for (int i = 0; i < 6; i++)
        {
            imgFightNum[i].gameObject.SetActive(false);
        }

        // Digit count is floor(log10(max(n,1))) + 1, so 0 shows one digit and 999999 shows six.
        // Digit i is (n / 10^i) % 10; for 4072 this gives 2, 7, 0, 4 from index 0.
        for (int i = 0; i < (int)(Mathf.Log10(Mathf.Max(powerNumNow, 1)) + 1); i++)
        {
            imgFightNum[i].gameObject.SetActive(true);

            imgFightNum[i].overrideSprite =
                panelSelectAoteman.spriteNum[(powerNumNow / (int)(Mathf.Pow(10, i))) % 10];
        }
    }
}
