/*
 * Init asks StoryDialogMgr for the chapter's dialog at the given point, marks it shown and plays
 * it as a coroutine, or does nothing if there is none. Each line sets the speaker side, the role
 * name and the text, both looked up as language keys. After the last line the box hides, camera 0
 * returns, the game UI is shown, and if controlKind was 0 it becomes 1 and the control mode panel
 * opens.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// A chapter's story dialog: each line stays for its delaytime or until OnClickNext, then the HUD comes back.
public class PanelDialog : MonoBehaviour
{
    public static PanelDialog self;
    public GameObject objDialog;
    public GameObject objLeft;
    public GameObject objRight;
    public Text textName;
    public Text textDialog;
    bool isNext;

    void Awake()
    {
        self = this;
        objDialog.SetActive(false);
    }

    public void Init(int chapterI, DialogPath dialogPath)
    {
        StoryDialog dialog = StoryDialogMgr.self.beShowDialog(chapterI, dialogPath);
        if (dialog == null) return;
        dialog.beShow = true;
        StartCoroutine(Play(dialog));
    }

    IEnumerator Play(StoryDialog dialog)
    {
        objDialog.SetActive(true);
        foreach (DialogDetails d in dialog.dialogList)
        {
            objLeft.SetActive(d.isLeft);
            objRight.SetActive(!d.isLeft);
            textName.text = LanguageManager.instance.GetString(d.roleType.ToString());
            textDialog.text = LanguageManager.instance.GetString(d.dialogTx);
            isNext = false;
            // Scaled time: while the time scale is 0, a line waits for OnClickNext.
            for (float t = 0; t < d.delaytime && !isNext; t += Time.deltaTime) yield return null;
        }
        objDialog.SetActive(false);
        Canvas3DManager.Instance.ChangeCamera(0);
        Singleton<UIManager>.mInstance.panelGame.HideAllUI(false);
        if (DataManager.Instance.controlKind == 0)
        {
            DataManager.Instance.controlKind = 1;
            Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelChangeMode);
        }
    }

    public void OnClickNext()
    {
        isNext = true;
    }
}
