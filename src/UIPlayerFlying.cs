/*
 * When the animator leaves the state holding this behaviour, the select camera's local position is
 * reset to zero if it has moved; entering and updating do nothing.
 */
using UnityEngine;

public class UIPlayerFlying : StateMachineBehaviour
{

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (SelectGroundCamera.Instance.myTF.localPosition != Vector3.zero)
        {
            SelectGroundCamera.Instance.myTF.localPosition = Vector3.zero;
        }
    }
}
