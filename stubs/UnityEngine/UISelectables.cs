// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button, Toggle, Slider, Dropdown): their state, events and the clicks and values they accept.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's ColorBlock also has selectedColor, colorMultiplier and fadeDuration. This stub keeps
    /// only these four colors.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic;

        // What a player can use: interactable, enabled and on an active object.
        internal bool Usable => interactable && isActiveAndEnabled;

        // Stand-in for the player choosing a value (EventSystem.SetValue); false when the text is no value of this control.
        internal virtual bool SetFromText(string value) => false;
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        private void Press()
        {
            if (Usable)
            {
                m_OnClick.Invoke();
            }
        }

        /// <summary>
        /// Any pointer button presses the button in this stub, whereas Unity's Button reacts only
        /// to the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => Press();
        public void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        private void Flip()
        {
            if (Usable)
            {
                isOn = !isOn;
            }
        }

        /// <summary>
        /// Any pointer button flips the toggle in this stub, whereas Unity's Toggle reacts only to
        /// the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => Flip();
        public void OnSubmit(BaseEventData eventData) => Flip();

        internal override bool SetFromText(string value)
        {
            string v = value.ToLowerInvariant();
            if (v != "on" && v != "off" && v != "true" && v != "false")
            {
                return false;
            }
            isOn = v == "on" || v == "true";
            return true;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1f;

        [SerializeField]
        private float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>
        /// Unity's Slider also rounds to whole numbers when wholeNumbers is set. This stub has no
        /// such field and only clamps.
        /// </summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        internal override bool SetFromText(string text)
        {
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
            {
                return false;
            }
            value = v;
            return true;
        }
    }

    [Serializable]
    public class DropdownOption
    {
        public string text;
        public Sprite image;
    }

    // Stand-in base holding what Dropdown and TMPro's TMP_Dropdown share (Unity writes it twice): options, value, onValueChanged.
    public abstract class DropdownBase<TOption> : Selectable where TOption : DropdownOption, new()
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<TOption> options = new List<TOption>();

        [SerializeField]
        private int m_Value;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get => m_Value;
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(options.Count - 1, 0));
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        public void AddOptions(List<string> texts)
        {
            texts.ForEach(t => options.Add(new TOption { text = t }));
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }

        internal override bool SetFromText(string text)
        {
            if (!int.TryParse(text, out int index) || index < 0 || index >= options.Count)
            {
                return false;
            }
            value = index;
            return true;
        }
    }

    public class Dropdown : DropdownBase<Dropdown.OptionData>
    {
        [Serializable]
        public class OptionData : DropdownOption
        {
        }
    }
}
