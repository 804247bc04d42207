/*
 * Turns horizontal drags and clicks into the three callbacks stored by setMoveAction. It reads the
 * pointer x from a single touch on Android and from the mouse elsewhere. A swipe fires when x
 * moves 50 pixels between two drag events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// 拖动控制脚本
/// </summary>
public class SlideEventTrigger : MonoBehaviour
{

    Action BtnLeft;
    Action BtnRight;
    Action BtnClick;
    /// <summary>
    /// Pointer x at the previous drag event, not at the start of the drag.
    /// </summary>
    float LastMousePositionX;

    void Start()
    {

    }

    void Update()
    {
    }



    public void setMoveAction(Action btnleft, Action btnright, Action btnclick)
    {
        this.BtnLeft = btnleft;
        this.BtnRight = btnright;
        this.BtnClick = btnclick;
    }



    #region 拖动事件
    /// <summary>
    /// 拖动按下
    /// </summary>
    /// <param name="baseEventData"></param>
    public void SetBeginDrag(BaseEventData baseEventData)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // With zero or several touches the stored x is left unchanged.
            if (Input.touchCount == 1)
            {
                LastMousePositionX = Input.GetTouch(0).position.x;
            }
        }
        else
        {
            LastMousePositionX = Input.mousePosition.x;
        }
    }

    /// <summary>
    /// 拖动状态
    /// </summary>
    /// <param name="baseEventData"></param>
    public void SetDrag(BaseEventData baseEventData)
    {
        float ds = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount == 1)
            {
                Touch touch1 = Input.GetTouch(0);
                ds = touch1.position.x - LastMousePositionX;

                // Last x 100 and now 160 gives 60 and calls BtnLeft; now 40 gives -60 and calls
                // BtnRight. BtnLeft and BtnRight have no null check, so setMoveAction must run
                // before dragging.
                if (ds >= 50)
                {
                    BtnLeft();
                }
                else if (ds <= -50)
                {
                    BtnRight();
                }
                // Updated after every event, even below the threshold, so many small steps add up
                // to nothing.
                LastMousePositionX = Input.GetTouch(0).position.x;
            }
        }
        else
        {
            ds = Input.mousePosition.x - LastMousePositionX;

            if (ds >= 50)
            {
                BtnLeft();
            }
            else if (ds <= -50)
            {
                BtnRight();
            }

            LastMousePositionX = Input.mousePosition.x;
        }

    }

    public void PointClick(BaseEventData baseEventData)
    {
        if (BtnClick != null)
        {
            BtnClick();
        }
    }
    #endregion
}
