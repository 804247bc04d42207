/*
 * Lets the player choose between two control schemes. The toggles pick one, and confirming stores
 * controlKind (1 forward, 2 cross), swaps the game's control pads and saves. Exit closes the panel
 * and, while no chapter has been passed, starts the tutorial that matches the scheme. Clicks from
 * all four controls go through OnButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelChangeMode : MonoBehaviour
{
    public Toggle togForward;
    public Toggle togCross;
    public Button btnSure;
    public Button btnExit;
    void Start()
    {
        EventTriggerListener.Get(togForward.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(togCross.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnSure.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnExit.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);

        // Kind 2 preselects cross. Any other value, including 0, preselects forward.
        if (DataManager.Instance.controlKind == 2)
        {
            togCross.isOn = true;
        }
        else
        {
            togForward.isOn = true;
        }
    }

    void OnEnable()
    {
        
    }

    void OnDisable()
    {

    }

    void OnButtonClick(GameObject go, object _args, params object[] _params)
    {
        // The handler dispatches by comparing the sender with each control's GameObject.
        if (go == togForward.gameObject)
        {
            OnClickForward();
        }
        else if (go == togCross.gameObject)
        {
            OnClickCross();
        }
        else if (go == btnSure.gameObject)
        {
            OnClickSure();
        }
        else if (go == btnExit.gameObject)
        {
            OnClickExit();
        }
    }

    public void OnClickForward()
    {
        togForward.isOn = true;
    }

    public void OnClickCross()
    {
        togCross.isOn = true;
    }

    public void OnClickSure()
    {
        // If neither toggle is on, the pads and controlKind stay as they are, but the save and
        // exit still run.
        if (togForward.isOn)
        {
            // controlPad[0] is the forward pad and controlPad[1] the cross pad; exactly one is
            // left active.
            Singleton<UIManager>.mInstance.panelGame.controlPad[0].SetActive(true);
            Singleton<UIManager>.mInstance.panelGame.controlPad[1].SetActive(false);
            DataManager.Instance.controlKind = 1;
        }
        else if (togCross.isOn)
        {
            Singleton<UIManager>.mInstance.panelGame.controlPad[0].SetActive(false);
            Singleton<UIManager>.mInstance.panelGame.controlPad[1].SetActive(true);
            DataManager.Instance.controlKind = 2;
        }
        DataManager.Instance.SetSaveData();
        OnClickExit();
    }

    public void OnClickExit()
    {
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelChangeMode);

        // The tutorial starts only while savePassChapterI is at most 0 and the game panel exists.
        // Kind 0 is treated as forward.
        if (DataManager.Instance.savePassChapterI <= 0)
        {
            GameObject _game = Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.GamePanel);
            if (_game != null)
            {
                GamePanel gamePanel = _game.GetComponent<GamePanel>();

                if (DataManager.Instance.controlKind == 0 || DataManager.Instance.controlKind == 1)
                {
                    DataManager.Instance.SetStartTeach(gamePanel.tutorialForward);
                }
                else if (DataManager.Instance.controlKind == 2)
                {
                    DataManager.Instance.SetStartTeach(gamePanel.tutorialCorss);
                }
            }
        }
    }
}
