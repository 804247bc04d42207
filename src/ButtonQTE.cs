using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

// One QTE tap button: a tap marks it clicked; left for its ContinueTime (unscaled) it fails the QTE.
// When every button of the sequence is clicked the screen-tap phase follows.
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
