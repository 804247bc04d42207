/*
 * When a collider on the player or pet layer enters this trigger, asks the game panel for the
 * tutorial step in triggerTeachEnum and destroys itself, so each trigger fires once.
 */
using UnityEngine;
using System.Diagnostics;

[RequireComponent(typeof(BoxCollider))]
public class TriggerTeach : MonoBehaviour
{
    public TriggerTeachEnum triggerTeachEnum;

    private void Awake()
    {

    }

    //碰撞物体
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == ConstData.PlayerLayer || other.gameObject.layer == ConstData.PetLayer)
        {
            Singleton<UIManager>.mInstance.panelGame.SetTeach(triggerTeachEnum);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Calls to this check are compiled only when UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void Check()
    {
        if (gameObject.layer != ConstData.ShieldLayer)
        {
            UnityEngine.Debug.LogError(name + "的layer层级设为Shield层");
        }
    }
}
