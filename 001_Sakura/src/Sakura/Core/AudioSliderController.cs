using UnityEngine;
using UnityEngine.UI;
using System;
using Sakura.Core.Tools;

#region Class Description
/*
 * This class controls the Settings Sliders in the general UIPopup.
 *
 * Responsible for:
 *
 * 1) Updating Audio Slider values with current settings values
 * (which is a nifty feature in case another scene or another play session changes them).
 *
 * 2) Update Settings Audio volume value in relation to Audio Mixer
 * when changing the slider value. This aims to improve settings management, as it makes them easily accessible outside of SettingsManager.
 * Every Slider has an EAudioType, as to identify what the slider should do with the value change.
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
    /// Bridges one Slider to one channel of GameSettingsManager.Instance.audioSettings. It reads
    /// the stored value on Start and writes changes back through the matching Change…Volume method.
    /// </summary>
    [RequireComponent(typeof(Slider))]
    public class AudioSliderController : CustomMonoBehaviour
    {
        #region Enums
        /// <summary>
        /// Type of Audio slider, to distinguish outcome when performing Register events.
        /// Do note that Working with UI Popup. 
        /// </summary>
        public enum EAudioType
        {
            /// <summary>
            /// The order of members here must stay in step with the same-named enum in
            /// AudioToggleController. VolumeText also uses this enum, and serialized scene values
            /// are stored by index, so inserting a member shifts every channel after it.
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
        /// Type of Audio slider that should be created. 
        /// </summary>
        [EnumLabel("Audio Type")]
        public EAudioType audioType;
        #endregion
        /// <summary>
        /// Slider reference
        /// </summary>
        private Slider _slider;
        #endregion

        #region Properties
        /// <summary>
        /// Returns a value based on the audioType
        /// </summary>
        float SliderValue
        {
            // The properties read here are assigned in AudioSettings.OnAwake, so this getter must
            // not run before GameSettingsManager's Awake. A type with no matching case returns 0.
            get
            {
                float returnedValue = 0f;
                switch (audioType)
                {
                    case EAudioType.Master:
                        returnedValue = GameSettingsManager.Instance.audioSettings.Master.Volume.LocalValue;
                        break;
                    case EAudioType.BGM:
                        returnedValue = GameSettingsManager.Instance.audioSettings.BGM.Volume.LocalValue;
                        break;
                    case EAudioType.SE:
                        returnedValue = GameSettingsManager.Instance.audioSettings.SE.Volume.LocalValue;
                        break;
                    case EAudioType.Actions:
                        returnedValue = GameSettingsManager.Instance.audioSettings.Actions.Volume.LocalValue;
                        break;
                    case EAudioType.Footsteps:
                        returnedValue = GameSettingsManager.Instance.audioSettings.Footsteps.Volume.LocalValue;
                        break;
                    case EAudioType.Menus:
                        returnedValue = GameSettingsManager.Instance.audioSettings.Menus.Volume.LocalValue;
                        break;
                    case EAudioType.ME:
                        returnedValue = GameSettingsManager.Instance.audioSettings.ME.Volume.LocalValue;
                        break;
                    case EAudioType.Ambient:
                        returnedValue = GameSettingsManager.Instance.audioSettings.Ambient.Volume.LocalValue;
                        break;
                    case EAudioType.Jingles:
                        returnedValue = GameSettingsManager.Instance.audioSettings.Jingles.Volume.LocalValue;
                        break;
                    case EAudioType.Voice:
                        returnedValue = GameSettingsManager.Instance.audioSettings.Voice.Volume.LocalValue;
                        break;
                }
                return returnedValue;
            }
        }
        #endregion

        #region Unity defined methods
        /// <summary>
        /// Called when instance of class is being loaded
        /// </summary>
        void Awake()
        {
            // Cached in Awake so the Slider reference is ready before Start or any event call uses
            // it.
            _slider = GetComponent<Slider>();
        }

        /// <summary>
        /// Called before first frame of class intialization
        /// </summary>
        void Start()
        {
            // Done in Start rather than Awake so GameSettingsManager has already run its own Awake
            // and assigned the audio properties.
            UpdateSliderValue();
        }
        #endregion

        #region Inner methods
        /// <summary>
        /// Update Current Slider Value with current setting value, as loaded from save file
        /// </summary>
        public void UpdateSliderValue()
        {
            // Truncated to four decimals so the displayed value matches what NormalizeValues
            // stores.
            _slider.value = SliderValue.Truncate(4);
        }

        /// <summary>
        /// Update Current settings value, based on Slider new value
        /// </summary>
        /// <param name="newValue">New value to update</param>
        public void UpdateSettingsValue(float newValue)
        {
            // Intended to be wired to the Slider's onValueChanged. Every branch truncates to four
            // decimals before storing, so saved values keep the same precision whichever slider
            // changed them.
            switch (audioType)
            {
                case EAudioType.Master:
                    GameSettingsManager.Instance.audioSettings.ChangeMasterVolume(newValue.Truncate(4));
                    break;
                case EAudioType.BGM:
                    GameSettingsManager.Instance.audioSettings.ChangeBGMVolume(newValue.Truncate(4));
                    break;
                case EAudioType.SE:
                    GameSettingsManager.Instance.audioSettings.ChangeSEVolume(newValue.Truncate(4));
                    break;
                case EAudioType.Actions:
                    GameSettingsManager.Instance.audioSettings.ChangeActionsVolume(newValue.Truncate(4));
                    break;
                case EAudioType.Footsteps:
                    GameSettingsManager.Instance.audioSettings.ChangeFootstepsVolume(newValue.Truncate(4));
                    break;
                case EAudioType.Menus:
                    GameSettingsManager.Instance.audioSettings.ChangeMenusVolume(newValue.Truncate(4));
                    break;
                case EAudioType.ME:
                    GameSettingsManager.Instance.audioSettings.ChangeMEVolume(newValue.Truncate(4));
                    break;
                case EAudioType.Ambient:
                    GameSettingsManager.Instance.audioSettings.ChangeAmbientVolume(newValue.Truncate(4));
                    break;
                case EAudioType.Jingles:
                    GameSettingsManager.Instance.audioSettings.ChangeJinglesVolume(newValue.Truncate(4));
                    break;
                case EAudioType.Voice:
                    GameSettingsManager.Instance.audioSettings.ChangeVoiceVolume(newValue.Truncate(4));
                    break;
            }
        }
        #endregion
    }
}
