/*
 * Plays a timed pose on the Animator and, when the object is active in the hierarchy, starts a
 * coroutine that returns it to idle after that pose's delay. It also swaps objPetBig and objPetQ,
 * and can switch back to objPetQ after bigPetTm. Each pose and SetOnlyIdle first stops all
 * coroutines on this component, so they also cancel a pending switch back to objPetQ.
 */
using System.Collections;
using UnityEngine;

// A hero or pet model on the selection screens: its pose state and, for pets, the small or big body.
public class UIRole : MonoBehaviour
{
    public Animator myAnimator;
    public GameObject objPetBig;
    public GameObject objPetQ;
    public GameObject objOuBu;
    public EnumTotalStateMachine playerStateEnum = EnumTotalStateMachine.idle;
    public float comeInTm = 1.5f;
    public float showTm = 1f;
    public float bigPetTm = 2f;

    public void SetComeIn()
    {
        Pose(EnumTotalStateMachine.comeIn, comeInTm);
    }

    public void SetIdle()
    {
        // Plays the show pose, not idle; idle comes only after showTm seconds.
        Pose(EnumTotalStateMachine.show, showTm);
    }

    public void SetOnlyIdle()
    {
        StopAllCoroutines();
        Idle();
    }

    void Idle()
    {
        playerStateEnum = EnumTotalStateMachine.idle;
        myAnimator.Play(playerStateEnum.ToString());
    }

    void Pose(EnumTotalStateMachine state, float tm)
    {
        StopAllCoroutines();
        playerStateEnum = state;
        myAnimator.Play(state.ToString());
        // An inactive object cannot start coroutines, so in that case the pose stays until another
        // call changes it.
        if (gameObject.activeInHierarchy) StartCoroutine(BackToIdle(tm));
    }

    IEnumerator BackToIdle(float tm)
    {
        yield return new WaitForSeconds(tm);
        Idle();
    }

    public void SetBigPetShow(bool isBig, bool backToSmall)
    {
        objPetBig.SetActive(isBig);
        objPetQ.SetActive(!isBig);
        if (isBig && backToSmall && gameObject.activeInHierarchy) StartCoroutine(BackToSmall());
    }

    IEnumerator BackToSmall()
    {
        yield return new WaitForSeconds(bigPetTm);
        SetBigPetShow(false, false);
    }

    public void SpecialDoWithOuBu(bool isShow)
    {
        objOuBu.SetActive(isShow);
    }
}
