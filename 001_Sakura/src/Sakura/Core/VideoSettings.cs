/*
 * Holds the video options kept as Sakura variables and applies them at startup. OnAwake pushes the
 * stored vSync count into QualitySettings and records the current screen resolution. OnStart has
 * ResolutionManager fill the windowed and fullscreen lists and checks the saved index for the
 * active mode. It then has ResolutionManager apply the resolution. The UI controllers read and
 * write vSync, usingFullscreen and the two selected indices here, and the Apply button pushes them
 * to the screen later.
 */
using UnityEngine;

using Sakura.Core.Tools;

namespace Sakura.Core
{
    [System.Serializable]
    public class VideoSettings : ASettings
    {
        #region Public Variables

        [HideInInspector]
        [Tooltip("Will contain all the supported windowed resolutions (borderless or normal) for the current device, already in a usuable format for the application.")]
        public System.Collections.Generic.List<Vector2> windowedResolutions;

        [HideInInspector]
        [Tooltip("Will contain all the supported fullscreen resolutions for the current device, already in a usuable format for the application.")]
        public System.Collections.Generic.List<Vector2> fullscreenResolutions;

        [Header("Runtime Definable")]
        [Tooltip("Value between 0 and 2 that determines the usuage of vSync to reduce screen tearing while playing a game.\n\n0 means \"No vSync\", 1 means \"Every V Blank\" and 2 \"Every Second V Blank\".")]
        public SakuraInt vSync;

        /// <summary>
        /// This and selectedFullscreenResolution are indices into the matching list; the resolution
        /// dropdown writes its option index into the one for the active mode.
        /// </summary>
        public SakuraInt selectedWindowedResolution;

        public SakuraInt selectedFullscreenResolution;

        public SakuraBool usingFullscreen;

        /// <summary>
        /// Init sets this to a default Resolution; OnAwake replaces it with
        /// Screen.currentResolution.
        /// </summary>
        [ReadOnly]
        public Resolution displayResolution;

        /// <summary>
        /// When set in the inspector, OnStart returns at once, so the lists are not refilled and no
        /// resolution is applied.
        /// </summary>
        [SerializeField]
        [Header("Pre-Defined")]
        bool _ignoreResolutionSettings;

        #endregion

        #region Constructors

        public VideoSettings()
        {
            Init();
        }

        #endregion

        #region Init Methods

        /// <summary>
        /// Both lists get fresh empty instances, so code that counts or loops over them before
        /// OnStart fills them does not meet null.
        /// </summary>
        public void Init()
        {
            windowedResolutions = new System.Collections.Generic.List<Vector2>();
            fullscreenResolutions = new System.Collections.Generic.List<Vector2>();
            displayResolution = new Resolution();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Checks if what Pre-Defined settings need to be used.
        /// </summary>
        public override void CheckPreDefinedSettings()
        {
            if
            (
                !vSync.Debug_IsNull &&
                !selectedWindowedResolution.Debug_IsNull &&
                !selectedFullscreenResolution.Debug_IsNull &&
                usingFullscreen.Debug_IsNull
            )
            {
            }
        }

        public override void CheckIfDebugModeIsOn()
        {
        }

        public override void OnAwake()
        {
            // The stored value goes in as is; in Unity 0 turns vSync off.
            QualitySettings.vSyncCount = vSync.LocalValue;
            displayResolution = Screen.currentResolution;
        }

        public override void OnStart()
        {
            if (_ignoreResolutionSettings)
            {
                return;
            }

            // The out parameters replace both list fields with the lists ResolutionManager builds.
            Singleton<ResolutionManager>.Instance.InitResolutions(out windowedResolutions, out fullscreenResolutions);

            bool isFirstTimePlaying = Singleton<GameSettingsManager>.Instance.IsFirstTimePlaying.LocalValue;
            // && binds tighter than ||, so only the index for the mode in use is checked. For
            // example, fullscreen with 4 entries and a saved index of 4 gives 4 > 3, so it is
            // invalid; -1 is invalid too. An out-of-range windowed index is ignored while
            // fullscreen is on.
            bool invalidResolutionDetected = usingFullscreen.LocalValue && (selectedFullscreenResolution.LocalValue > fullscreenResolutions.Count - 1 || selectedFullscreenResolution.LocalValue < 0) ||
                    !usingFullscreen.LocalValue && (selectedWindowedResolution.LocalValue > windowedResolutions.Count - 1 || selectedWindowedResolution.LocalValue < 0);

            if (isFirstTimePlaying ||
                invalidResolutionDetected)
            {
                // The coroutine runs on the GameSettingsManager instance; StartCoroutine runs it
                // up to its first yield before returning, so SetResolution below follows that
                // first part.
                Singleton<GameSettingsManager>.Instance.StartCoroutine(Singleton<ResolutionManager>.Instance.StartOnNativeResolution(windowedResolutions, fullscreenResolutions));
            }

            // Runs whether or not the native-resolution path was started.
            Singleton<ResolutionManager>.Instance.SetResolution();
        }

        #endregion
    }
}
