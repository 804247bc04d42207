// Stands in for the Unity engine's UI: UnityEngine.UI, Canvas and CanvasGroup.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1;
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

    public class Image : Graphic
    {
        Sprite overrideValue;
        float m_FillAmount = 1;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => overrideValue ? overrideValue : sprite; set => overrideValue = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Empty here; Unity's Button invokes onClick on a left click while active and
        /// interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { }
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        bool m_IsOn;
        public ToggleGroup group;
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // No allowSwitchOff: a group's last on toggle can't be switched off, as in Unity
                // only when allowSwitchOff is false.
                if (group && group.isActiveAndEnabled && isActiveAndEnabled && (m_IsOn || !group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
            }
        }
        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;
    }

    public class ToggleGroup : MonoBehaviour
    {
        Toggle[] Members() => Array.FindAll(FindObjectsOfType<Toggle>(), t => t.group == this && t.enabled);
        public bool AnyTogglesOn() => Array.Exists(Members(), t => t.isOn);
        public void NotifyToggleOn(Toggle toggle) { foreach (Toggle t in Members()) if (t != toggle) t.isOn = false; }
    }

    public class GraphicRaycaster : MonoBehaviour { }
}
