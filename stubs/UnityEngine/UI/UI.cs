/*
 * Stand-in for UnityEngine.UI: plain state only (text, sprite, color, enabled, interactable, value,
 * isOn, onClick and onValueChanged as UnityEvents). No rendering, no layout. Setting a text prints it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour { }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string value = "";
        public int fontSize = 14;
        public virtual string text
        {
            get { return value; }
            set
            {
                if ((value ?? "") == this.value) return;
                this.value = value ?? "";
                Engine.Print("[text] " + transform.Path() + ": " + this.value);
            }
        }
        public float preferredWidth { get { return value.Length * fontSize * 0.5f; } }
    }

    public class Image : MaskableGraphic
    {
        Sprite value;
        public Sprite sprite
        {
            get { return value; }
            set { if (value != this.value && value) Engine.Print("[sprite] " + transform.Path() + ": " + value.name); this.value = value; }
        }
        public float fillAmount = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, EventSystems.IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(EventSystems.PointerEventData eventData) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class Toggle : Selectable, EventSystems.IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup m_Group;
        bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this); }
            }
        }

        public void OnPointerClick(EventSystems.PointerEventData eventData) { if (interactable && isActiveAndEnabled) isOn = !isOn; }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.ActiveToggles().Any(t => t != this)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        protected List<Toggle> m_Toggles = new List<Toggle>();
        public virtual void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public virtual void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        public virtual void NotifyToggleOn(Toggle toggle)
        {
            bool keep = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in m_Toggles.ToList()) if (t != toggle) t.isOn = false;
            allowSwitchOff = keep;
        }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string value = "";
        public string text
        {
            get { return value; }
            set
            {
                if ((value ?? "") == this.value) return;
                this.value = value ?? "";
                Engine.Print("[text] " + transform.Path() + ": " + this.value);
                onValueChanged.Invoke(this.value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}
