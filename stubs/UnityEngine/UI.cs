// Stands in for the Unity engine's UI: UnityEngine.UI, UnityEngine.Events, Canvas and CanvasGroup.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        public bool interactable = true;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        Sprite overrideValue;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => overrideValue ? overrideValue : sprite; set => overrideValue = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g && g.enabled && !g.interactable) return false;
            }
            return interactable;
        }
        protected bool Clickable() => isActiveAndEnabled && IsInteractable();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent clicked;
        public ButtonClickedEvent onClick { get => clicked ??= new ButtonClickedEvent(); set => clicked = value; }
        public void OnPointerClick(PointerEventData eventData) { if (Clickable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] bool m_IsOn;
        public ToggleGroup group;
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (group && group.isActiveAndEnabled && isActiveAndEnabled && (m_IsOn || !group.allowSwitchOff && !group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
            }
        }
        public void OnPointerClick(PointerEventData eventData) { if (Clickable()) isOn = !isOn; }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        Toggle[] Members() => Array.FindAll(FindObjectsOfType<Toggle>(), t => t.group == this && t.enabled);
        public bool AnyTogglesOn() => Array.Exists(Members(), t => t.isOn);
        public void NotifyToggleOn(Toggle toggle) { foreach (Toggle t in Members()) if (t != toggle) t.isOn = false; }
    }

    public class GraphicRaycaster : MonoBehaviour { }
}
