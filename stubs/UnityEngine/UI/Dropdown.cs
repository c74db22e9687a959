// Stand-in for UnityEngine.UI's Dropdown (Unity UI package): the options list, the chosen index
// raising onValueChanged when it changes, and the caption Text showing the chosen option.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A drop-down list; the host assigns captionText (a Text) to show the choice.</summary>
    public class Dropdown : Selectable
    {
        /// <summary>One option.</summary>
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
        }

        /// <summary>The event raised with the new index.</summary>
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText
        {
            get => m_CaptionText;
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        /// <summary>The options; adding to the list directly does not refresh the caption.</summary>
        public List<OptionData> options
        {
            get => m_Options ??= new List<OptionData>();
            set { m_Options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged ??= new DropdownEvent();
            set => m_OnValueChanged = value;
        }

        /// <summary>
        /// The chosen index. Setting a different index (clamped to the options) refreshes the caption
        /// and raises onValueChanged; the same index, or any index with no options, does nothing.
        /// </summary>
        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                int count = options.Count;
                m_CaptionText.text = count == 0 ? "" : options[m_Value < 0 ? 0 : m_Value >= count ? count - 1 : m_Value].text ?? "";
            }
        }

        public void AddOptions(List<string> toAdd)
        {
            foreach (string s in toAdd)
            {
                options.Add(new OptionData(s));
            }
            RefreshShownValue();
        }

        /// <summary>Removes every option; the index goes back to 0.</summary>
        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        private void Set(int input, bool notify)
        {
            int count = options.Count;
            if (input == m_Value || count == 0)
            {
                return;
            }
            m_Value = input < 0 ? 0 : input >= count ? count - 1 : input;
            RefreshShownValue();
            if (notify)
            {
                onValueChanged.Invoke(m_Value);
            }
        }
    }
}
