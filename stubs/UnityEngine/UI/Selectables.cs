// Stand-in for the Unity engine: uGUI controls (Selectable, Button, Toggle, InputField, Dropdown); they keep their state
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UnityEngine.EventSystems.UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_isOn;
        /// <summary>Setting a new value calls onValueChanged, as in Unity.</summary>
        public bool isOn
        {
            get { return m_isOn; }
            set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int m_value;
        /// <summary>Setting a new value shows its option's text in captionText and calls onValueChanged.</summary>
        public int value
        {
            get { return m_value; }
            set
            {
                // With no options this stub stores any value, including negative ones, and still
                // calls onValueChanged, unlike Unity, where setting value on a Dropdown with no
                // options changes nothing.
                if (options.Count > 0) value = Mathf.Clamp(value, 0, options.Count - 1);
                if (m_value == value) return;
                m_value = value;
                if (captionText != null && value < options.Count) captionText.text = options[value].text;
                onValueChanged.Invoke(value);
            }
        }
    }
}
