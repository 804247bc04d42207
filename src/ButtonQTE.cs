/*
 * SetInit arms one button with its id and time limit. While savePassChapterI is below 0 and
 * isFirstQte is set, the countdown is held, a click ends the teaching through SetEndTeach, the
 * first click calls SetQteBtn1 and two clicks suffice. Otherwise a click marks its CurrentButton
 * by id in GamePanel.currentButton, and BeforeSetQte runs once the marked count reaches
 * qteButtonTime.Length.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

// A QTE tap button: unclicked after ContinueTime (unscaled) it fails the QTE; the last click starts the tap phase.
public class ButtonQTE : MonoBehaviour, IPointerClickHandler
{
    int id;
    float leftTm;
    bool isDone;

    public void SetInit(int id, float startTime, float continueTime)
    {
        this.id = id;
        leftTm = continueTime;
        isDone = false;
    }

    static bool IsTeach()
    {
        return DataManager.Instance.savePassChapterI < 0 && DataManager.Instance.isFirstQte;
    }

    void Update()
    {
        if (isDone || IsTeach()) return;
        leftTm -= Time.unscaledDeltaTime;
        if (leftTm <= 0)
        {
            isDone = true;
            Singleton<UIManager>.mInstance.panelGame.QTEFail();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // isDone ignores a second click or a click after the time ran out, so neither counts
        // twice.
        if (isDone) return;
        isDone = true;
        gameObject.SetActive(false);
        CurrentButton c = GamePanel.currentButton.Find(q => q.id == id);
        if (c != null) c.hadClick = true;
        GamePanel panel = Singleton<UIManager>.mInstance.panelGame;
        bool teach = IsTeach();
        if (teach) DataManager.Instance.SetEndTeach();
        int clicked = GamePanel.currentButton.Count(q => q.hadClick);
        if (clicked >= (teach ? 2 : panel.qteButtonTime.Length)) panel.BeforeSetQte();
        else if (teach && clicked == 1) panel.SetQteBtn1();
    }
}
