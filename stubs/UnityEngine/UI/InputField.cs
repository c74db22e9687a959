// Stand-in for UnityEngine.UI's InputField (Unity UI package): the text (raising onValueChanged
// when it changes), onEndEdit, focus and caret. Typing is the host's: it sets text, then invokes
// onEndEdit with it, as a player's Enter does.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A one-line text entry.</summary>
    public class InputField : Selectable
    {
        /// <summary>The event raised with the text when editing ends.</summary>
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        /// <summary>The event raised with the text when it changes.</summary>
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private int _caret;

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit ??= new SubmitEvent();
            set => m_OnEndEdit = value;
        }

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged ??= new OnChangeEvent();
            set => m_OnValueChanged = value;
        }

        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text
        {
            get => m_Text ?? "";
            set
            {
                string v = value ?? "";
                if (v == text)
                {
                    return;
                }
                m_Text = v;
                if (_caret > v.Length)
                {
                    _caret = v.Length;
                }
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>True after ActivateInputField while active and interactable.</summary>
        public bool isFocused { get; private set; }

        public void MoveTextEnd(bool shift) => _caret = text.Length;

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                isFocused = true;
            }
        }

        public override void Select() => ActivateInputField();
    }
}
