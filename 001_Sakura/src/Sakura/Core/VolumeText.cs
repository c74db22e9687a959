using UnityEngine;
using UnityEngine.UI;
using Sakura.Core.Tools;

#region Class Description
/*
 * This class controls the text that tracks volume changes in Settings Volume Sliders in the general UIPopup.
 *
 * Responsible for:
 *
 * 1) Updating Text from Audio Volume Sliders. 
 * This aims to improve settings management, as it makes them easily accessible outside of SettingsManager.
 * 
 * NOTE: Implemented as to work with a button and an onClick event. Completely optional and doesn't affect functionality of
 *       its current intent. Don't get confused by the register method in the event.
 *
 * ---------
 */
#endregion

namespace Sakura.Core
{
    /// <summary>
    /// Shows the stored volume of the channel chosen by audioType as text. It reuses the slider's
    /// enum, so its inspector values follow that enum's order.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class VolumeText : MonoBehaviour
    {
        #region Variables
        public AudioSliderController.EAudioType audioType;
        private Text _text;
        #endregion

        #region Unity defined methods
        /// <summary>
        /// Called before first frame of class intialization
        /// </summary>
        void Start()
        {
            // The Text is fetched in Start, so UpdateText must not be called before this
            // component's Start has run.
            _text = GetComponent<Text>();
        }
        #endregion

        #region Inner methods
        /// <summary>
        /// Update Text with the current volume value of the selected audio type.
        /// </summary>
        public void UpdateText()
        {
            // A type with no matching case shows 0.
            float value = 0f;
            switch (audioType)
            {
                case AudioSliderController.EAudioType.Master:
                    value = GameSettingsManager.Instance.audioSettings.Master.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.BGM:
                    value = GameSettingsManager.Instance.audioSettings.BGM.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.SE:
                    value = GameSettingsManager.Instance.audioSettings.SE.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.Actions:
                    value = GameSettingsManager.Instance.audioSettings.Actions.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.Footsteps:
                    value = GameSettingsManager.Instance.audioSettings.Footsteps.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.Menus:
                    value = GameSettingsManager.Instance.audioSettings.Menus.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.ME:
                    value = GameSettingsManager.Instance.audioSettings.ME.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.Ambient:
                    value = GameSettingsManager.Instance.audioSettings.Ambient.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.Jingles:
                    value = GameSettingsManager.Instance.audioSettings.Jingles.Volume.LocalValue;
                    break;
                case AudioSliderController.EAudioType.Voice:
                    value = GameSettingsManager.Instance.audioSettings.Voice.Volume.LocalValue;
                    break;
                default:
                    break;
            }
            // Shows the raw stored value with the default float formatting, for example 0.75
            // displays as "0.75", not as a percentage.
            _text.text = value.ToString();
        }
        #endregion
    }
}
