/*
 * Stores one audio clip as an asset, along with its mixer group, bypass flags and ranged mix
 * settings, and copies all of them onto an AudioSource before playing it. The constructor calls
 * Init, which resets each field of this class to a default. Each default range has equal ends,
 * such as volume 1 to 1 and priority 128 to 128. Play does nothing when no clip is assigned;
 * otherwise it writes every setting and then starts playback. An implicit conversion lets the
 * asset be used wherever an AudioClip is expected.
 */
namespace Sakura.Core.Tools
{
    using UnityEngine;
    using UnityEngine.Audio;
    
    /// <summary>
    /// Class used to create, save and load AudioClipSO objects.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "AudioNameHere - (Audio Clip)", menuName = "Tools/Audio/Audio Clip", order = 1)]
    public class AudioClipSO : BaseAudioSO
    {
        #region Fields

        [Header("Audio Clip Information")]

        public string clipName;
        [TextArea(10, 15)]
        public string clipDescription;

        [Tooltip("This variable was made to save up set calls to an audioSoruce.\n\nCheck only if any settings from this area are set.")]
        [Space(5)]
        public AudioClip audioClip;

        [Tooltip("Audio Mixer Group settings that will be applied to the given audio clip.")]
        [Space(5)]
        public AudioMixerGroup outputGroup;

        [Space(10)]
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;
        public bool playOnAwake;
        public bool loop;
        
        [Space(10)]
        [RangedInt(0, 256)]
        [Tooltip("When there's more AudioSources playing than available hardware channels, the AudioSource with lowest priority (and audibility) is virtualized first.\n\n0=highest priority, 255=lowest priority.")]
        public RangedInt priority;

        [Space(10)]
        [RangedFloat(0, 1)]
        public RangedFloat volume;

        [Space(10)]
        [RangedFloat(-3, 3)]
        public RangedFloat pitch;

        [Space(10)]
        [RangedFloat(-1, 1)]
        public RangedFloat stereoPan;

        [Space(10)]
        [RangedFloat(0, 1)]
        public RangedFloat spatialBlend;

        [Space(10)]
        [RangedFloat(0, 1.1f)]
        public RangedFloat reverbZoneMix;

        #endregion
        
        #region Constructor

        /// <summary>
        /// Constructor for the audio clip scriptableObject
        /// </summary>
        public AudioClipSO()
        {
            // Defaults are applied in the constructor so that a newly created asset starts from
            // the values in Init.
            Init();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initialize references
        /// </summary>
        protected override void Init()
        {
            // Base fields are initialized first, and then this class overwrites its own fields.
            base.Init();
            clipName = "Unspecified";
            clipDescription = CommonlyUsedStrings.ScriptableObjectDescription;

            audioClip = null;
            outputGroup = null;

            // Both ends of each range are equal, so a fresh asset yields one fixed value per
            // setting until the ranges are widened in the inspector, for example pitch 1 and
            // stereo pan 0.
            priority = new RangedInt(128, 128);
            volume = new RangedFloat(1, 1);
            pitch = new RangedFloat(1, 1);
            stereoPan = new RangedFloat(0, 0);
            spatialBlend = new RangedFloat(0, 0);
            reverbZoneMix = new RangedFloat(1, 1);

            bypassEffects = false;
            bypassListenerEffects = false;
            bypassReverbZones = false;
            playOnAwake = false;
            loop = false;
        }

        #endregion

        #region Overridder Function Implementations

        /// <summary>
        /// When called, this function will apply the setting configurations to the given the audio source.
        /// </summary>
        /// <param name="source">AudioSource that its setting will be set on. </param>
        public override void Play(AudioSource source)
        {
            // Exit if the clip is null.
            if (!audioClip)
            {
                // Returning here leaves the source's current clip and settings unchanged and does
                // not start playback.
                return;
            }

            // Apply the variables to the given source.
            source.clip = audioClip;
            source.outputAudioMixerGroup = outputGroup;

            // Each ranged field is converted implicitly to the int or float that the matching
            // AudioSource property expects.
            source.priority = priority;
            source.volume = volume;
            source.pitch = pitch;
            source.panStereo = stereoPan;
            source.spatialBlend = spatialBlend;
            source.reverbZoneMix = reverbZoneMix;

            // Bypass and loop flags are copied as they are.
            source.bypassEffects = bypassEffects;
            source.bypassListenerEffects = bypassListenerEffects;
            source.bypassReverbZones = bypassReverbZones;
            source.loop = loop;

            // Play the clip.
            source.Play();
        }

        #endregion

        #region Type Implicit Casting Operators

        /// <summary>
        /// Returns the stored clip, which is null when none was assigned, so callers that receive
        /// this asset as an AudioClip must handle that case.
        /// </summary>
        public static implicit operator AudioClip(AudioClipSO oneAudioClipSO)
        {
            return oneAudioClipSO.audioClip;
        }

        #endregion
    }
}
