using UnityEngine;
using System.Collections; // Required to use IEnumerator in our fuction (which can help us with other use cases).
using System.Collections.Generic; // Required to use Dictionaries.
using System; // For debug messages
using UnityEngine.Audio;        // Required to use AudioMixer and Mixer Snapshots

#region Class Description

// Detailed intention and Class description of AudioSettings.cs.
// 
// Core class in charge of:
//
//      1) Store Audio settings that affect in-game gameplay
//
//      2) Set and/or modify Audio settings on Scene change
//
//      3) Keep track of Audio Mixer and its values
//
//      4) Normalize settings values
//------------END OF Class Description---------------
#endregion

namespace Sakura.Core
{
    /// <summary>
    /// Holds one AudioOption per mixer channel and pushes its volume and mute state into
    /// masterMixer. The public IAudioOption properties are null until OnAwake runs, and the mixer
    /// is written only from OnStart or the Change/Set methods below.
    /// </summary>
    [System.Serializable]
    public class AudioSettings : ASettings
    {
        #region Variables

        #region Vars: Const

        /// <summary>
        /// Constant name of Exposed Parameter in Audio Mix to Modify, in order to change Master's Volume
        /// 
        /// There's a parameter "MasterVolume" for every relevant variable required (like BGM, SE); 
        /// This is done to extend functionality, in case someone desires independant channel manipulation 
        /// in-engine (sound fading, etc).
        /// </summary>
        public const string EXPOSED_MASTER_VOLUME_MIXER = "MasterVolume";
        /// <summary>
        /// Each constant must match, letter for letter, an exposed parameter name in the AudioMixer
        /// asset. Renaming one here without renaming it in the mixer makes SetFloat find nothing,
        /// and that channel stops responding.
        /// </summary>
        public const string EXPOSED_BGM_VOLUME_MIXER = "BGMVolume";
        public const string EXPOSED_SE_VOLUME_MIXER = "SEVolume";
        public const string EXPOSED_ACTIONS_VOLUME_MIXER = "ActionsVolume";
        public const string EXPOSED_FOOTSTEPS_VOLUME_MIXER = "FootstepsVolume";
        public const string EXPOSED_MENUS_VOLUME_MIXER = "MenusVolume";
        public const string EXPOSED_ME_VOLUME_MIXER = "MEVolume";
        public const string EXPOSED_AMBIENT_VOLUME_MIXER = "AmbientVolume";
        public const string EXPOSED_JINGLES_VOLUME_MIXER = "JinglesVolume";
        public const string EXPOSED_VOICE_VOLUME_MIXER = "VoiceVolume";

        #endregion

        #region Var: AudioMixer for all settings

        /// <summary>
        /// Master sound mixer asset reference to control all our volume values.
        /// </summary>
        [Header("Master Settings")]
        public AudioMixer masterMixer;

        #endregion

        #region Vars: Audio SerializeFields (for Unity's Inspector manipulation)

        /// <summary>
        /// Master option
        /// </summary>
        [SerializeField]
        private AudioOption _master;

        /// <summary>
        /// BGM option
        /// </summary>
        [SerializeField, Space(10), Header("BGM")]
        private AudioOption _bgm;

        /// <summary>
        /// SE option
        /// </summary>
        [SerializeField, Header("SE")]
        private AudioOption _se;
        /// <summary>
        /// Actions option
        /// </summary>
        [SerializeField]
        private AudioOption _actions;
        /// <summary>
        /// Footsteps option
        /// </summary>
        [SerializeField]
        private AudioOption _footsteps;
        /// <summary>
        /// Menus option
        /// </summary>
        [SerializeField]
        private AudioOption _menus;

        /// <summary>
        /// ME option
        /// </summary>
        [SerializeField, Header("ME")]
        private AudioOption _me;
        /// <summary>
        /// Ambient option
        /// </summary>
        [SerializeField]
        private AudioOption _ambient;
        /// <summary>
        /// Jingles option
        /// </summary>
        [SerializeField]
        private AudioOption _jingles;

        /// <summary>
        /// Voice option
        /// </summary>
        [SerializeField, Header("Voice")]
        private AudioOption _voice;

        #endregion

        #region Vars: Properties

        /// <summary>
        /// Master volume settings that controls how much volume is applied to Master AudioMixer Group
        /// </summary>
        public IAudioOption Master { get; set; }

        /// <summary>
        /// BGM volume settings that controls how much volume is applied to BGM AudioMixer Group
        /// </summary>
        public IAudioOption BGM { get; set; }
        /// <summary>
        /// SE volume settings that controls how much volume is applied to SE AudioMixer Group
        /// </summary>
        public IAudioOption SE { get; set; }
        /// <summary>
        /// Actions volume settings that controls how much volume is applied to Actions AudioMixer Group
        /// </summary>
        public IAudioOption Actions { get; set; }
        /// <summary>
        /// Footsteps volume settings that controls how much volume is applied to Footsteps AudioMixer Group
        /// </summary>
        public IAudioOption Footsteps { get; set; }
        /// <summary>
        /// Menus volume settings that controls how much volume is applied to Menus AudioMixer Group
        /// </summary>
        public IAudioOption Menus { get; set; }
        /// <summary>
        /// ME volume settings that controls how much volume is applied to ME AudioMixer Group
        /// </summary>
        public IAudioOption ME { get; set; }
        /// <summary>
        /// Ambient volume settings that controls how much volume is applied to Ambient AudioMixer Group
        /// </summary>
        public IAudioOption Ambient { get; set; }
        /// <summary>
        /// Jingles volume settings that controls how much volume is applied to Jingles AudioMixer Group
        /// </summary>
        public IAudioOption Jingles { get; set; }
        /// <summary>
        /// Voice volume settings that controls how much volume is applied to Voice AudioMixer Group
        /// </summary>
        public IAudioOption Voice { get; set; }


        #endregion

        #endregion

        #region ASettings Members

        /// <summary>
        /// Called in <see cref="Singleton{GameSettingsManager}.Awake()"/>, where all intended initial values, or settings, should be checked out
        /// 
        /// Even if it's checking nothing, should be implemented still
        /// </summary>
        public override void OnAwake()
        {
            // The properties are filled here rather than in OnStart because UI controllers read
            // them in their own Start. They need a non-null reference by then.
            InitializeProperties();
        }

        /// <summary>
        /// Initialize Audio settings, doing whatever is needed to properly do so.
        /// </summary>
        private void InitializeProperties()
        {
            // The properties and the serialized fields refer to the same objects. Changes made
            // through a property therefore show up in the fields that NormalizeValues and the
            // mixer code read.
            Master = _master;
            BGM = _bgm;
            SE = _se;
            Actions = _actions;
            Footsteps = _footsteps;
            Menus = _menus;
            ME = _me;
            Ambient = _ambient;
            Jingles = _jingles;
            Voice = _voice;
        }

        #endregion

        #region Aux Fun.: Initialize

        /// <summary>
        /// Initialize initial values referring to Sounds.
        /// </summary>
        private void InitializeMixer()
        {
            // Initializing designer's values based on their values
            masterMixer.SetFloat(EXPOSED_MASTER_VOLUME_MIXER, _master.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_master.Volume.LocalValue));
            // Muting sends LinearToDecibel(0.0001f), which is log10(0.0001) * 20 = -80 dB. That is
            // the same floor LinearToDecibel uses for anything quieter, so a muted channel and a
            // zero slider sound alike.
            masterMixer.SetFloat(EXPOSED_BGM_VOLUME_MIXER, _bgm.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_bgm.Volume.LocalValue));
            masterMixer.SetFloat(EXPOSED_SE_VOLUME_MIXER, _se.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_se.Volume.LocalValue));
            masterMixer.SetFloat(EXPOSED_ACTIONS_VOLUME_MIXER, _actions.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_actions.Volume.LocalValue));
            masterMixer.SetFloat(EXPOSED_FOOTSTEPS_VOLUME_MIXER, _footsteps.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_footsteps.Volume.LocalValue));
            masterMixer.SetFloat(EXPOSED_MENUS_VOLUME_MIXER, _menus.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_menus.Volume.LocalValue));
            masterMixer.SetFloat(EXPOSED_ME_VOLUME_MIXER, _me.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_me.Volume.LocalValue));
            masterMixer.SetFloat(EXPOSED_JINGLES_VOLUME_MIXER, _jingles.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_jingles.Volume.LocalValue));
            // The order of these calls does not matter. Each exposed parameter is written
            // independently of the others.
            masterMixer.SetFloat(EXPOSED_AMBIENT_VOLUME_MIXER, _ambient.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_ambient.Volume.LocalValue));
            masterMixer.SetFloat(EXPOSED_VOICE_VOLUME_MIXER, _voice.IsMute.LocalValue ?
                LinearToDecibel(0.0001f) : LinearToDecibel(_voice.Volume.LocalValue));
        }

        /// <summary>
        /// Normalize all values for various operations (like serialization), but also to prevent unexpected values.
        /// </summary>
        public void NormalizeValues()
        {
            // Cuts each volume to four decimal places, the same precision the slider controllers
            // use. For example, 0.123456 becomes 0.1234, so stored values and slider values
            // compare equal.
            _master.Volume.LocalValue = _master.Volume.LocalValue.Truncate(4);
            _bgm.Volume.LocalValue = _bgm.Volume.LocalValue.Truncate(4);
            _se.Volume.LocalValue = _se.Volume.LocalValue.Truncate(4);
            _actions.Volume.LocalValue = _actions.Volume.LocalValue.Truncate(4);
            _footsteps.Volume.LocalValue = _footsteps.Volume.LocalValue.Truncate(4);
            _menus.Volume.LocalValue = _menus.Volume.LocalValue.Truncate(4);
            _me.Volume.LocalValue = _me.Volume.LocalValue.Truncate(4);
            _ambient.Volume.LocalValue = _ambient.Volume.LocalValue.Truncate(4);
            _jingles.Volume.LocalValue = _jingles.Volume.LocalValue.Truncate(4);
            _voice.Volume.LocalValue = _voice.Volume.LocalValue.Truncate(4);
        }
        #endregion

        #region Aux Fun.: Calculations

        /// <summary>
        /// Converts linear amplitude in [0..1] to decibels.
        /// </summary>
        private float LinearToDecibel(float linear)
        {
            // Unity's handling of the mixer exposer parameter
            // and how it uses it to change attenuation of the spectrum,
            // is not done by actual amplitude values, so we need to convert them
            // in order to work properly with it, since we use Decibels as reference.

            float dB;
            // Clamps to the 0.0001..1 range before taking the log. Log10 of zero would be
            // -Infinity, and values above 1 would boost the signal past 0 dB. Worked values: 1
            // gives 0 dB, 0.5 gives about -6.02 dB, 0.1 gives -20 dB, and 0 gives -80 dB.
            if (linear < 0.0001f)
                dB = -80;
            else if (linear > 1f)
                dB = 0;
            else
                dB = Mathf.Log10(linear) * 20;
            return dB;
        }

        /// <summary>
        /// Converts decibels to linear amplitude in [0..1]
        /// </summary>
        private float DecibelToLinear(float dB)
        {
            // Used as reference only, but won't be used directly due to the nature
            // of the game sound design: No decibel volume (slider) manipulation; 
            // We use amplitude as our reference.

            float linear;
            // Inverse of LinearToDecibel with the same clamps. For example, -20 dB gives 0.1 and
            // -6.02 dB gives about 0.5. Anything below -80 dB gives 0.0001, not 0.
            if (dB < -80)
                linear = 0.0001f;
            else if (dB > 0)
                linear = 1f;
            else
                linear = Mathf.Pow(10, dB / 20f);
            return linear;
        }
        #endregion

        #region Audio Changers

        #region ~ Master Audio ~

        /// <summary>
        /// Change Master volume slider value
        /// </summary>
        public void ChangeMasterVolume(float newValue)
        {
            // While the channel is muted, the mixer is held at the mute floor but the new slider
            // value is still stored. Unmuting later restores what the player last chose.
            masterMixer.SetFloat(EXPOSED_MASTER_VOLUME_MIXER, LinearToDecibel(_master.IsMute.LocalValue ? 0.0001f : newValue));
            _master.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set Master volume mute value
        /// </summary>
        public void SetMasterVolumeMuteValue(bool newValue)
        {
            // Unmuting restores the stored slider volume, not full volume. The mixer is written
            // before the flag, so this method works from the argument alone, not from the previous
            // flag.
            masterMixer.SetFloat(EXPOSED_MASTER_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_master.Volume.LocalValue));
            _master.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ BGM Audio ~

        /// <summary>
        /// Change BGM volume slider value
        /// </summary>
        public void ChangeBGMVolume(float newValue)
        {
            // Same rule as Master: a muted channel keeps its mixer level at the floor, and only
            // the stored volume follows the slider.
            masterMixer.SetFloat(EXPOSED_BGM_VOLUME_MIXER, LinearToDecibel(_bgm.IsMute.LocalValue ? 0.0001f : newValue));
            _bgm.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set BGM volume mute value
        /// </summary>
        public void SetBGMMuteValue(bool newValue)
        {
            // Same pattern as SetMasterVolumeMuteValue: unmuting brings back the stored volume.
            masterMixer.SetFloat(EXPOSED_BGM_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_bgm.Volume.LocalValue));
            _bgm.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ SE Audio ~

        /// <summary>
        /// Change SE volume slider value
        /// </summary>
        public void ChangeSEVolume(float newValue)
        {
            masterMixer.SetFloat(EXPOSED_SE_VOLUME_MIXER, LinearToDecibel(_se.IsMute.LocalValue ? 0.0001f : newValue));
            _se.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set SE volume mute value
        /// </summary>
        public void SetSEMuteValue(bool newValue)
        {
            masterMixer.SetFloat(EXPOSED_SE_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_se.Volume.LocalValue));
            _se.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ Actions Audio ~

        /// <summary>
        /// Change Actions volume slider value
        /// </summary>
        public void ChangeActionsVolume(float newValue)
        {
            masterMixer.SetFloat(EXPOSED_ACTIONS_VOLUME_MIXER, LinearToDecibel(_actions.IsMute.LocalValue ? 0.0001f : newValue));
            _actions.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set Actions volume mute value
        /// </summary>
        public void SetActionsMuteValue(bool newValue)
        {
            masterMixer.SetFloat(EXPOSED_ACTIONS_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_actions.Volume.LocalValue));
            _actions.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ Footsteps Audio ~

        /// <summary>
        /// Change Footsteps volume slider value
        /// </summary>
        public void ChangeFootstepsVolume(float newValue)
        {
            masterMixer.SetFloat(EXPOSED_FOOTSTEPS_VOLUME_MIXER, LinearToDecibel(_footsteps.IsMute.LocalValue ? 0.0001f : newValue));
            _footsteps.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set Footsteps volume mute value
        /// </summary>
        public void SetFootstepsMuteValue(bool newValue)
        {
            masterMixer.SetFloat(EXPOSED_FOOTSTEPS_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_footsteps.Volume.LocalValue));
            _footsteps.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ Menus Audio ~

        /// <summary>
        /// Change Menus volume slider value
        /// </summary>
        public void ChangeMenusVolume(float newValue)
        {
            masterMixer.SetFloat(EXPOSED_MENUS_VOLUME_MIXER, LinearToDecibel(_menus.IsMute.LocalValue ? 0.0001f : newValue));
            _menus.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set Menus volume mute value
        /// </summary>
        public void SetMenusMuteValue(bool newValue)
        {
            masterMixer.SetFloat(EXPOSED_MENUS_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_menus.Volume.LocalValue));
            _menus.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ ME Audio ~

        /// <summary>
        /// Change ME volume slider value
        /// </summary>
        public void ChangeMEVolume(float newValue)
        {
            masterMixer.SetFloat(EXPOSED_ME_VOLUME_MIXER, LinearToDecibel(_me.IsMute.LocalValue ? 0.0001f : newValue));
            _me.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set ME volume mute value
        /// </summary>
        public void SetMEMuteValue(bool newValue)
        {
            masterMixer.SetFloat(EXPOSED_ME_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_me.Volume.LocalValue));
            _me.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ Jingles Audio ~

        /// <summary>
        /// Change Jingles volume slider value
        /// </summary>
        public void ChangeJinglesVolume(float newValue)
        {
            masterMixer.SetFloat(EXPOSED_JINGLES_VOLUME_MIXER, LinearToDecibel(_jingles.IsMute.LocalValue ? 0.0001f : newValue));
            _jingles.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set Jingles volume mute value
        /// </summary>
        public void SetJinglesMuteValue(bool newValue)
        {
            masterMixer.SetFloat(EXPOSED_JINGLES_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_jingles.Volume.LocalValue));
            _jingles.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ Ambient Audio ~

        /// <summary>
        /// Change Ambient volume slider value
        /// </summary>
        public void ChangeAmbientVolume(float newValue)
        {
            masterMixer.SetFloat(EXPOSED_AMBIENT_VOLUME_MIXER, LinearToDecibel(_ambient.IsMute.LocalValue ? 0.0001f : newValue));
            _ambient.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set Ambient volume mute value
        /// </summary>
        public void SetAmbientMuteValue(bool newValue)
        {
            masterMixer.SetFloat(EXPOSED_AMBIENT_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_ambient.Volume.LocalValue));
            _ambient.IsMute.LocalValue = newValue;
        }
        #endregion

        #region ~ Voice Audio ~

        /// <summary>
        /// Change Voice volume slider value
        /// </summary>
        public void ChangeVoiceVolume(float newValue)
        {
            masterMixer.SetFloat(EXPOSED_VOICE_VOLUME_MIXER, LinearToDecibel(_voice.IsMute.LocalValue ? 0.0001f : newValue));
            _voice.Volume.LocalValue = newValue;
        }

        /// <summary>
        /// Set Voice volume mute value
        /// </summary>
        public void SetVoiceMuteValue(bool newValue)
        {
            masterMixer.SetFloat(EXPOSED_VOICE_VOLUME_MIXER, newValue ? LinearToDecibel(0.0001f) : LinearToDecibel(_voice.Volume.LocalValue));
            _voice.IsMute.LocalValue = newValue;
        }
        #endregion

        #endregion

        #region Inner Methods: ASettings members related

        /// <summary>
        /// Checks if there are any predefined settings in serialized fields that have been defined in the Unity's Inspector
        /// </summary>
        public override void CheckPreDefinedSettings()
        {
            if (_master != null && _bgm.Volume != null && _bgm.Volume != null &&
                _se.Volume != null && _se.Volume != null && _actions.Volume != null &&
                _actions.Volume != null && _footsteps.Volume != null && _footsteps.Volume != null &&
                _menus.Volume != null && _menus.Volume != null && _me.Volume != null && _me.Volume != null &&
                _jingles.Volume != null && _jingles.Volume != null && _voice.Volume != null && _voice.Volume != null && _ambient.Volume != null &&
                _ambient.Volume == null)
            {
                // Nothing
            }
        }

        /// <summary>
        /// Checks if DEBUG MODE is turned on, as to activate messages that could help with debugging issues and such.
        /// </summary>
        public override void CheckIfDebugModeIsOn()
        {
        }

        /// <summary>
        /// Called in <see cref="Singleton{GameSettingsManager}.Start()"/> after all <see cref="SakuraVariableManager.UpdateAllComponentLocalValues()"/>
        /// methods access the <see cref="SakuraTools.VariablesManager{Core.SettingsManager}.saveMyLocalValues"/> 
        /// dictionary and update their respective local value if necessary.
        /// 
        /// Values that, for example, depend on a serialized field, should be modified here.
        /// </summary>
        public override void OnStart()
        {
            // The mixer is first written here, not in OnAwake, because the OnStart contract runs
            // after saved local values have been loaded. Writing earlier would apply the inspector
            // defaults instead of the player's saved volumes.
            InitializeMixer(); // Initialize sound values
        }
        #endregion
    }
}
