/*
 * Drives one tutorial step at a time. SetStartTeach shows the mask with a finger over the step's
 * target. ShowTip shows an unmasked tip there and closes the panel after tipTime of real time.
 * Every entry point first stops running coroutines, so a pending close from an earlier tip cannot
 * end a later step.
 */
using UnityEngine;

public class PanelTutorial : MonoBehaviour
{
    public GameObject objMask;
    public Transform finger;
    public GameObject objTip;
    public float tipTime = 3f;

    public void SetStartTeach(TeachStep teachStep)
    {
        StopAllCoroutines();
        objMask.SetActive(true);
        objTip.SetActive(false);
        finger.gameObject.SetActive(teachStep.TeachTF != null);
        if (teachStep.TeachTF != null) finger.position = teachStep.TeachTF.position;
    }

    public void ShowTip(TeachStep teachStep)
    {
        StopAllCoroutines();
        objMask.SetActive(false);
        finger.gameObject.SetActive(false);
        objTip.SetActive(true);
        if (teachStep.TeachTF != null) objTip.transform.position = teachStep.TeachTF.position;
        Tool.SetCoroutine(this, SetEndTeach, tipTime, true);
    }

    public void SetEndTeach()
    {
        StopAllCoroutines();
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelTutorial);
    }
}
