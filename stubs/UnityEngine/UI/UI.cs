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
        /// <summary>
        /// Width here is a plain estimate of characters × fontSize × 0.5, so "Lucky Seven" at size
        /// 14 gives 11 × 14 × 0.5 = 77; Unity measures the laid-out glyphs of the font instead.
        /// </summary>
        public float preferredWidth { get { return value.Length * fontSize * 0.5f; } }
    }

    public class Image : MaskableGraphic
    {
        Sprite value;
        public Sprite sprite
        {
            get { return value; }
            // Only a change to a non-null sprite prints its name, and null is stored with no
            // print; Unity's Image prints nothing on any sprite change.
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
        ToggleGroup groupValue;
        bool isOnValue;

        public ToggleGroup group
        {
            get { return groupValue; }
            set
            {
                if (groupValue != null) groupValue.UnregisterToggle(this);
                groupValue = value;
                if (groupValue != null) { groupValue.RegisterToggle(this); if (isOnValue) groupValue.NotifyToggleOn(this); }
            }
        }

        public void OnPointerClick(EventSystems.PointerEventData eventData) { if (interactable && isActiveAndEnabled) isOn = !isOn; }

        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                if (isOnValue == value) return;
                if (!value && groupValue != null && !groupValue.allowSwitchOff && !groupValue.ActiveToggles().Any(t => t != this)) return;
                isOnValue = value;
                if (value && groupValue != null) groupValue.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        protected List<Toggle> toggles = new List<Toggle>();
        public virtual void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public virtual void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }
        public virtual void NotifyToggleOn(Toggle toggle)
        {
            bool keep = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in toggles.ToList()) if (t != toggle) t.isOn = false;
            allowSwitchOff = keep;
        }
        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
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
        float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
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
