using UnityEngine;
using UnityEngine.UI;
using Sakura.Core.Tools;

#region Class Description
/*
 * This class controls the Settings Toggles in the general UIPopup.
 *
 * Responsible for:
 *
 * 1) Updating Audio Toggles values with current settings values
 * (which is a nifty feature in case another scene or another play session changes them).
 *
 * 2) Update Settings Audio volume value in relation to Audio Mixer
 * when changing the toggle value. This aims to improve settings management, as it makes them easily accessible outside of SettingsManager.
 * Every Toggle has an EAudioType, as to identify what the toggle should do with the value change.
 * 
 * NOTE: Implemented as to work with a card and an onClick event. Completely optional and doesn't affect functionality of
 *       its current intent. Don't get confused by the register method in the event.
 *
 * ---------
 */
#endregion

namespace Sakura.Core
{
    /// <summary>
    /// Bridges one Toggle to one channel's mute flag. A toggle that is on means the channel is
    /// muted, not enabled.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class AudioToggleController : CustomMonoBehaviour
    {
        #region Enums
        /// <summary>
        /// Type of Audio slider, to distinguish outcome when performing Register events.
        /// </summary>
        public enum EAudioType
        {
            /// <summary>
            /// Keep this enum in the same order as AudioSliderController.EAudioType. Inspector
            /// values are stored by index.
            /// </summary>
            [EnumLabelAttribute("Master")]
            Master,
            [EnumLabelAttribute("BGM")]
            BGM,
            [EnumLabelAttribute("SE")]
            SE,
            [EnumLabelAttribute("SE > Actions")]
            Actions,
            [EnumLabelAttribute("SE > Footsteps")]
            Footsteps,
            [EnumLabelAttribute("SE > Menus")]
            Menus,
            [EnumLabelAttribute("ME")]
            ME,
            [EnumLabelAttribute("ME > Ambient")]
            Ambient,
            [EnumLabelAttribute("ME > Jingles")]
            Jingles,
            [EnumLabelAttribute("Voice")]
            Voice
        }
        #endregion

        #region Variables
        #region Serializable
        /// <summary>
        /// Type of Audio Toggle that should be created. 
        /// Do note that Working with UI Popup. 
        /// </summary>
        [EnumLabel("Audio Type")]
        public EAudioType audioType;
        #endregion
        /// <summary>
        /// Toggle reference
        /// </summary>
        private Toggle _toggle;
        #endregion

        #region Unity defined methods
        /// <summary>
        /// Called when instance of class is being loaded
        /// </summary>
        void Awake()
        {
            // Cached in Awake so the Toggle reference is ready before Start or any event call uses
            // it.
            _toggle = GetComponent<Toggle>();
        }

        /// <summary>
        /// Called before first frame of class intialization
        /// </summary>
        void Start()
        {
            // Setting isOn here can raise the Toggle's onValueChanged. If that event is wired to
            // UpdateSettingsValue, the stored mute state is simply written back unchanged.
            UpdateToggleValue();
        }
        #endregion

        #region Inner methods
        /// <summary>
        /// Update Current Toggle Value with current setting value, as loaded from save file
        /// </summary>
        public void UpdateToggleValue()
        {
            // isOn mirrors IsMute directly: true shows the channel as muted. A type with no
            // matching case leaves the Toggle as it is.
            switch (audioType)
            {
                case EAudioType.Master:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.Master.IsMute.LocalValue;
                    break;
                case EAudioType.BGM:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.BGM.IsMute.LocalValue;
                    break;
                case EAudioType.SE:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.SE.IsMute.LocalValue;
                    break;
                case EAudioType.Actions:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.Actions.IsMute.LocalValue;
                    break;
                case EAudioType.Footsteps:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.Footsteps.IsMute.LocalValue;
                    break;
                case EAudioType.Menus:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.Menus.IsMute.LocalValue;
                    break;
                case EAudioType.ME:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.ME.IsMute.LocalValue;
                    break;
                case EAudioType.Ambient:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.Ambient.IsMute.LocalValue;
                    break;
                case EAudioType.Jingles:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.Jingles.IsMute.LocalValue;
                    break;
                case EAudioType.Voice:
                    _toggle.isOn = GameSettingsManager.Instance.audioSettings.Voice.IsMute.LocalValue;
                    break;
            }
        }

        /// <summary>
        /// Update Current settings value, based on Toggle new value
        /// </summary>
        /// <param name="newValue">New value to update</param>
        public void UpdateSettingsValue(bool newValue)
        {
            // Intended to be wired to the Toggle's onValueChanged. Each branch both updates the
            // mixer and stores the flag.
            switch (audioType)
            {
                case EAudioType.Master:
                    GameSettingsManager.Instance.audioSettings.SetMasterVolumeMuteValue(newValue);
                    break;
                case EAudioType.BGM:
                    GameSettingsManager.Instance.audioSettings.SetBGMMuteValue(newValue);
                    break;
                case EAudioType.SE:
                    GameSettingsManager.Instance.audioSettings.SetSEMuteValue(newValue);
                    break;
                case EAudioType.Actions:
                    GameSettingsManager.Instance.audioSettings.SetActionsMuteValue(newValue);
                    break;
                case EAudioType.Footsteps:
                    GameSettingsManager.Instance.audioSettings.SetFootstepsMuteValue(newValue);
                    break;
                case EAudioType.Menus:
                    GameSettingsManager.Instance.audioSettings.SetMenusMuteValue(newValue);
                    break;
                case EAudioType.ME:
                    GameSettingsManager.Instance.audioSettings.SetMEMuteValue(newValue);
                    break;
                case EAudioType.Ambient:
                    GameSettingsManager.Instance.audioSettings.SetAmbientMuteValue(newValue);
                    break;
                case EAudioType.Jingles:
                    GameSettingsManager.Instance.audioSettings.SetJinglesMuteValue(newValue);
                    break;
                case EAudioType.Voice:
                    GameSettingsManager.Instance.audioSettings.SetVoiceMuteValue(newValue);
                    break;
            }
        }
        #endregion
    }
}
