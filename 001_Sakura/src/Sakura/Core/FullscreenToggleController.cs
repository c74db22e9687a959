/*
 * Binds a UI Toggle to the saved fullscreen flag. On start it shows the stored value. When the
 * user flips it, the flag is stored and the linked resolution dropdown is rebuilt for the chosen
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

namespace Sakura.Core
{
    [RequireComponent(typeof(Toggle))]
    public class FullscreenToggleController : CustomMonoBehaviour
    {
        #region Public Variables

        /// <summary>
        /// Must be assigned in the inspector, because UpdateSettingsValue calls it with no null
        /// check.
        /// </summary>
        public ResolutionDropdownController resolutionsList;

        #endregion

        #region Private Variables

        Toggle _toggle;

        #endregion

        #region Auxiliar Methods

        void Awake()
        {
            _toggle = GetComponent<Toggle>();
        }

        void Start()
        {
            StartCoroutine(ELateStart());
        }

        IEnumerator ELateStart()
        {
            // Waits one frame so the flag is read only after every Start of the first frame has
            // run.
            yield return null;

            UpdateToggleValue();
        }

        #endregion

        #region Public Methods

        public void UpdateToggleValue()
        {
            _toggle.isOn = Singleton<GameSettingsManager>.Instance.videoSettings.usingFullscreen.LocalValue;
        }

        public void UpdateSettingsValue(bool newValue)
        {
            Singleton<GameSettingsManager>.Instance.videoSettings.usingFullscreen.LocalValue = newValue;
            // The windowed and fullscreen resolution lists differ, so the dropdown's options are
            // refreshed only after the flag has changed.
            resolutionsList.UpdateDropdownValuesList();
            resolutionsList.UpdateDropdownValue();
        }

        #endregion
    }
}
