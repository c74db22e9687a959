using UnityEngine;
using System.Collections; // Required to use IEnumerator in our fuction (which can help us with other use cases).
using System.Collections.Generic; // Required to use Dictionaries.
using System; // For debug messages

#region Class Description
// Detailed intention and Class description of GameSettingsManager.cs.
//
// Core class in charge of:
//
//      1) Serialization and deserialization of various game settings and values that we desire to store persistently.
//      2) Handling procedures for resetting values, something extremelly handy and necessary for debugging when working
//         with large projects that use a lot of data persistence.
//      
//      3) Initialization of values for gameplay, something that we might want to do that's related to options values.
//
// One of the core scripts to load when working with this Sakura Framework.
//      
//------------END OF Class Description---------------
#endregion

namespace Sakura.Core
{
    /// <summary>
    /// Holds every settings group and drives their OnAwake and OnStart calls in a fixed order.
    /// </summary>
    [Serializable]
    public class GameSettingsManager : Singleton<GameSettingsManager>
    {
        #region Variables

        #region Various settings

        /// <summary>
        /// Initialization Settings define some important pre-defined settings that may be necessary
        /// to start the application properly and overall help the framework.
        /// 
        /// An example is running the game in a high target framerate, something that desktop computers support
        /// but consoles generally don't, or certain platforms that don't even require it (like mobile, in some cases).
        /// </summary>
        [Header("Initialization Settings")]
        public InitializationSettings initializationSettings;

        /// <summary>
        /// Audio settings manages all things related to Audio Mixer and its control in-game.
        /// </summary>
        [Header("Audio Settings")]
        public AudioSettings audioSettings;

        /// <summary>
        /// Save File settings are used to determine paths for save and load procedures and making some decisions regarding if
        /// the game savefile should be saved on startup or not (based on empty savefile).
        /// </summary>
        [Header("Save File Settings")]
        public SaveFileSettings saveFileSettings;

        /// <summary>
        /// Video settings helps with graphics options and also community varied options,
        /// because some players may be accustomed to play in 4:3 instead of FullHD (16:9)
        /// </summary>
        [Header("Video Settings")]
        public VideoSettings videoSettings;
        #endregion

        #endregion

        #region Properties regarding values (NonIDSpecific)
        /// <summary>
        /// Value that determines if player is playing for the first time.
        /// </summary>
        public SakuraBool IsFirstTimePlaying
        {
            get
            {
                return initializationSettings.IsFirstTimePlaying;
            }
        }

        /// <summary>
        /// Random value between 0 and 100 (both inclusive), that determines a player's fun value, which is a way to
        /// add randomness when desired.
        /// </summary>
        public SakuraInt FunValue
        {
            get
            {
                return initializationSettings.FunValue;
            }
        }

        /// <summary>
        /// Number of seconds played in total with the game (per save file wether its used or not).
        /// </summary>
        public SakuraInt SecondsPlayed
        {
            get
            {
                return initializationSettings.SecondsPlayed;
            }
        }

        #endregion

        #region Methods

        #region Group: Pre-Inits of important values through Awake

        /// <summary>
        /// Gets all important setting values and checks for them to see if they were properly intialized
        /// </summary>
        public void PrepareAndCheck()
        {
            /* Be careful with the order - Try not to mess how we check them, but when we do, make sure it happens here. */

            // 1) Initialize static values in all settings
            initializationSettings.OnAwake();
            // audioSettings.OnAwake must run here, in Awake. UI controllers read its properties
            // from their own Start.
            videoSettings.OnAwake();
            audioSettings.OnAwake();
            saveFileSettings.OnAwake();
        }
        #endregion


        #region Unity defined methods

        /// <summary>
        /// Called when instance of class is being loaded
        /// </summary>
        new public void Awake()
        {
            // This hides the base Awake rather than overriding it. Any setup in Singleton's own
            // Awake is not run from here.
            PrepareAndCheck();
        }

        #region ~ Start ~
        /// <summary>
        /// Called before first frame of class initialization.
        /// 
        /// Should be used to handle Settings instance values.
        /// </summary>
        protected override void Start()
        {
            // The base Start runs first, so whatever it loads is in place before the settings
            // groups act on saved values in OnStart.
            base.Start(); // Sakura Component members
            /* Be careful with the order - Try not to mess how we check them, but when we do, make sure it happens here. */
            initializationSettings.OnStart();
            // Applies the saved volumes to the mixer. It relies on values already loaded by the
            // time this Start runs.
            audioSettings.OnStart();
            saveFileSettings.OnStart();
            videoSettings.OnStart();
        }
        #endregion
        #endregion

        #endregion
    }
}
