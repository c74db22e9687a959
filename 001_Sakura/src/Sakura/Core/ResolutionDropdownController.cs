/*
 * Fills a UI Dropdown with the resolutions for the current mode and keeps its selection in step
 * with the saved index for that mode. UpdateDropdownValue rebuilds the options and then selects
 * the stored index. UpdateSettingsValue writes the user's pick back to the index of whichever mode
 * is active. FullscreenToggleController calls the public update methods after the mode changes,
 * and Start runs UpdateDropdownValue one frame late.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Text;

namespace Sakura.Core
{
    [RequireComponent(typeof(Dropdown))]
    public class ResolutionDropdownController : CustomMonoBehaviour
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
            StartCoroutine(ELateStart());
        }

        IEnumerator ELateStart()
        {
            yield return null;

            UpdateDropdownValue();
        }

        #endregion

        #region Public Methods

        public void UpdateDropdownValuesList()
        {
            bool usingFullscreen = Singleton<GameSettingsManager>.Instance.videoSettings.usingFullscreen.LocalValue;

            // Safeguard
            if(Singleton<GameSettingsManager>.Instance.videoSettings.fullscreenResolutions.Count == 0 &&
                Singleton<GameSettingsManager>.Instance.videoSettings.windowedResolutions.Count == 0)
            {
                Singleton<GameSettingsManager>.Instance.videoSettings.OnAwake();
            }

            // Clearing first stops repeated calls from stacking duplicate options.
            _thisDropDown.ClearOptions();

            // Options are added in list order, so option index n matches list entry n, which is
            // the index the selected-resolution settings store.
            foreach (Vector2 newOption in usingFullscreen ?
                Singleton<GameSettingsManager>.Instance.videoSettings.fullscreenResolutions :
                Singleton<GameSettingsManager>.Instance.videoSettings.windowedResolutions)
            {
                StringBuilder newOptionValue = new StringBuilder();

                // Each option reads as width, " x ", height; for example (1280, 720) becomes "1280
                // x 720".
                newOptionValue.Append(newOption.x).ToString();
                newOptionValue.Append(" x ");
                newOptionValue.Append(newOption.y).ToString();

                _thisDropDown.options.Add(new Dropdown.OptionData(newOptionValue.ToString()));
            }
        }

        public void UpdateDropdownValue()
        {
            bool usingFullscreen = Singleton<GameSettingsManager>.Instance.videoSettings.usingFullscreen.LocalValue;

            UpdateDropdownValuesList();

            // Uses the index for the current mode. The caption is then set by hand, because
            // options were added straight to the list and assigning value does nothing when the
            // index is unchanged. It indexes options directly, so the chosen list must hold an
            // entry at that index.
            _thisDropDown.value = usingFullscreen ?
                Singleton<GameSettingsManager>.Instance.videoSettings.selectedFullscreenResolution.LocalValue :
                Singleton<GameSettingsManager>.Instance.videoSettings.selectedWindowedResolution.LocalValue;

            // Forcefeeding the proper label.-------------------------------------------------
            _thisDropDown.captionText.text = _thisDropDown.options[_thisDropDown.value].text;
        }

        public void UpdateSettingsValue(int newValue)
        {
            // Only the active mode's index changes; the other mode's index is kept for when the
            // mode switches back.
            if (Singleton<GameSettingsManager>.Instance.videoSettings.usingFullscreen.LocalValue)
            {
                Singleton<GameSettingsManager>.Instance.videoSettings.selectedFullscreenResolution.LocalValue = newValue;
            }
            else
            {
                Singleton<GameSettingsManager>.Instance.videoSettings.selectedWindowedResolution.LocalValue = newValue;
            }
        }

        #endregion
    }
}
