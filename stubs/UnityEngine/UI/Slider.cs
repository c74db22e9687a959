// Stand-in for UnityEngine.UI's Slider (Unity UI package): a value kept within minValue..maxValue
// (rounded when wholeNumbers), raising onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A value slider.</summary>
    public class Slider : Selectable
    {
        /// <summary>The event raised with the new value.</summary>
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

#pragma warning disable CS0649 // the range is scene data
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
#pragma warning restore CS0649
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged ??= new SliderEvent();
            set => m_OnValueChanged = value;
        }

        /// <summary>Clamped to the bounds (and rounded when wholeNumbers); a change raises onValueChanged.</summary>
        public float value
        {
            get => m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        private void Set(float input, bool notify)
        {
            float v = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
            if (m_WholeNumbers)
            {
                v = (float)Math.Round(v);
            }
            if (v == m_Value)
            {
                return;
            }
            m_Value = v;
            if (notify)
            {
                onValueChanged.Invoke(v);
            }
        }
    }
}
