/*
 * Shows a guide overlay that can place a highlight over a target and display tip text. Unless
 * auto-hide is set, clicks on the overlay are forwarded to an object beneath it. Init configures
 * the overlay, and OnPointerClick routes clicks through PassEvent.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelTip : MonoBehaviour, IPointerClickHandler
{
    public GameObject bg;

    public Transform tipTF;
    public Text tipText;

    public Transform lightTf;

    [NonSerialized]
    public bool isAutoHide;

    public void Init(bool isShowLight, Transform lightPos, bool isShowTip, string tip, Vector3 tipPos, bool isHideAuto, float hideTime)
    {
        // The highlight takes the target's world x and y but keeps its own z.
        if (isShowLight)
        {
            Vector3 pos = lightPos.position;
            pos.z = lightTf.position.z;
            lightTf.position = pos;

            lightTf.gameObject.SetActive(true);
        }
        if(isShowTip)
        {
            tipText.text = tip;
            tipTF.localPosition = tipPos;
            tipTF.gameObject.SetActive(true);
        }

        this.isAutoHide = isHideAuto;

        // In auto-hide mode the backdrop is hidden and clicks are not forwarded.
        if (isAutoHide)
        {
            bg.SetActive(false);
        }
    }

    public void SetBGAlpha(bool isTransparent)
    {
        // Fully transparent, or black at 0.7 alpha.
        bg.GetComponent<Image>().color = isTransparent? new Color(0, 0, 0, 0) : new Color(0, 0, 0, 0.7f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isAutoHide)
        {
            return;
        }
        PassEvent(eventData, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// Pass the specified event to objects behind this one.
    /// </summary>
    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
    where T : IEventSystemHandler
    {
        System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);
        GameObject current = data.pointerCurrentRaycast.gameObject;
        // Walks the hits in the order RaycastAll returns them and skips the object under the
        // pointer. Only the first hit with an EventTriggerListener receives the click, so nothing
        // happens when no hit has one.
        for (int i = 0; i < results.Count; i++)
        {
            if (current != results[i].gameObject)
            {
                if (results[i].gameObject.GetComponent<EventTriggerListener>() != null)
                {
                    ExecuteEvents.Execute(results[i].gameObject, data, function);
                    break;
                }
            }
        }
    }
}
