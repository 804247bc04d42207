// Stand-in for the Unity engine's EventSystems: pointer events sent to IPointerClickHandler components; RaycastAll
// lists the active objects whose rect (position, sizeDelta) holds the point, front (drawn last) first.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public RaycastResult pointerCurrentRaycast;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem currentSystem;

        /// <summary>
        /// Unity gives null when no EventSystem exists; this stub creates one on first use.
        /// </summary>
        public static EventSystem current => currentSystem ? currentSystem : currentSystem = new GameObject("EventSystem").AddComponent<EventSystem>();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var drawn = new List<GameObject>();
            foreach (GameObject g in PlayerLoop.objects) if (g.transform.parent == null && !g.asset && g) drawn.AddRange(g.Tree());
            for (int i = drawn.Count - 1; i >= 0; i--)
            {
                var t = (RectTransform)drawn[i].transform;
                Vector3 d = (Vector3)eventData.position - t.position;
                // The box is centred on position and ignores pivot, scale and rotation, which
                // Unity's graphic raycasting takes into account.
                if (drawn[i].activeInHierarchy && Mathf.Abs(d.x) <= t.sizeDelta.x / 2 && Mathf.Abs(d.y) <= t.sizeDelta.y / 2)
                    raycastResults.Add(new RaycastResult { gameObject = drawn[i] });
            }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);

        /// <summary>
        /// Unity's Execute returns whether any handler ran; this stub returns nothing.
        /// </summary>
        public static void Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return;
            var handlers = new List<T>();
            foreach (Component c in target.components)
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { PlayerLoop.Report(e); }
            }
        }
    }
}
