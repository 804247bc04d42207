/*
 * Shows the diamond and coin counts from Payment items when the panel starts, and switches between
 * this panel and chapter selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelBossChallenge : MonoBehaviour
{
    public Text textDiamond;
    public Text textCoin;

    void Start ()
    {
        DataManager.Instance.GetPower();
        textDiamond.text = Payment.Instance.GetItem(ItemIdEnum.ZuanShi).Count.ToString();
        textCoin.text = Payment.Instance.GetItem(ItemIdEnum.JinBi).Count.ToString();
    }


    public void OnClickBack()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectChapter);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelBossChallenge);
    }

    public void OnClickCharacter(int i)
    {
        // Loads level i through LevelManger, then opens this panel and closes chapter selection.
        LevelManger.Instance.loadGameLevel(i);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelBossChallenge);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelSelectChapter);
    }
}
