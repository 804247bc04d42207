using UnityEngine;

// Two-button pad: held left or right runs the player that way.
public class Joy2 : MonoBehaviour
{
    public bool isClickLeft;
    public bool isClickRight;
    bool wasClick;

    void Update()
    {
        bool click = isClickLeft || isClickRight;
        if ((click || wasClick) && Player.Instance) Player.Instance.SetMoveControlDir(isClickLeft, isClickRight);
        wasClick = click;
    }
}
