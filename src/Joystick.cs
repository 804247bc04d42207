using UnityEngine;

// Stick pad: while held, the stick's x offset past deadZone runs the player left or right.
public class Joystick : MonoBehaviour
{
    public bool isClick;
    public RectTransform controlcenter;
    public float deadZone = 10;
    bool wasClick;

    void Update()
    {
        float x = isClick ? controlcenter.anchoredPosition.x : 0;
        if ((isClick || wasClick) && Player.Instance) Player.Instance.SetMoveControlDir(x < -deadZone, x > deadZone);
        wasClick = isClick;
    }
}
