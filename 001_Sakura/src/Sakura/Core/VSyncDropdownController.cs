/*
 * Binds a UI Dropdown to the saved vSync count, with option index n standing for count n. It shows
 * the stored value at start and stores the user's pick.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sakura.Core
{
    [RequireComponent(typeof(Dropdown))]
    public class VSyncDropdownController : CustomMonoBehaviour
    {
        #region Private Variables

        Dropdown _thisDropDown;

        #endregion

        #region Auxiliar Methods

        void Awake()
        {
            _thisDropDown = GetComponent<Dropdown>();
        }

        void Start()
        {
            // Unlike the resolution and fullscreen controllers, this reads the setting right in
            // Start without waiting a frame.
            UpdateDropdownValue();
        }
        #endregion

        #region Public Methods

        public void UpdateDropdownValue()
        {
            _thisDropDown.value = Singleton<GameSettingsManager>.Instance.videoSettings.vSync.LocalValue;
        }

        public void UpdateSettingsValue(int newValue)
        {
            // Only stores the value; ApplyChanges on the Apply button copies it into
            // QualitySettings.
            Singleton<GameSettingsManager>.Instance.videoSettings.vSync.LocalValue = newValue;
        }
        #endregion
    }

}
