// Stand-in for UnityEngine.UI's Toggle (Unity UI package): isOn raising onValueChanged when it
// changes, plus a host-facing Press() for a player's tap.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>An on/off switch.</summary>
    public class Toggle : Selectable
    {
        /// <summary>The event raised with the new value.</summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get => m_OnValueChanged ??= new ToggleEvent();
            set => m_OnValueChanged = value;
        }

        /// <summary>Setting a different value raises onValueChanged; the same value does nothing.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        /// <summary>Host-facing: a player's tap flips isOn when active and interactable; returns whether it did.</summary>
        public bool Press()
        {
            if (!CanBePressed)
            {
                return false;
            }
            isOn = !isOn;
            return true;
        }

        private void Set(bool value, bool notify)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }
    }
}
