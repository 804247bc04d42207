/*
 * Attaches one click callback to a UI object: Get reuses the object's listener or adds one,
 * SetEventHandle replaces the callback rather than adding to it, and a pointer click calls it with
 * the object and null args.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void TouchEventHandle(GameObject go, object args, params object[] p);

    public TouchEventHandle onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        return listener != null ? listener : go.AddComponent<EventTriggerListener>();
    }

    public void SetEventHandle(EnumTouchEventType type, TouchEventHandle handle)
    {
        if (type == EnumTouchEventType.OnClick) onClick = handle;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject, null);
    }
}
