// Stand-in for UnityEngine.UI's ToggleGroup (Unity UI package): of the toggles registered with it
// only one is on; one turned on turns the others off, and unless allowSwitchOff the last one on stays on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A group of toggles of which at most one is on.</summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get => m_AllowSwitchOff;
            set => m_AllowSwitchOff = value;
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);

        /// <summary>Turns every other toggle of the group off (raising their events when sendCallback).</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (other == toggle) { continue; }
                if (sendCallback) { other.isOn = false; }
                else { other.SetIsOnWithoutNotify(false); }
            }
        }
    }
}
