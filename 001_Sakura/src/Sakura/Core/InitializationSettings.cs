using UnityEngine;
using System.Collections; // Required to use IEnumerator in our fuction (which can help us with other use cases).
using System.Collections.Generic; // Required to use Dictionaries.
using MovementEffects;

#region Class Description
//  Detailed intention and Class description of InitializationSettings.cs.
//
//  Core class in charge store important Settings values for the game that should never change,
//  but need to be there:
//     - Pre-defined values (like target frame rate);
//     - First time playing flag, fun value and seconds played.
//      
//------------END OF Class Description---------------
#endregion

namespace Sakura.Core
{
    /// <summary>
    /// Holds the first-launch flag, FunValue and SecondsPlayed as runtime values, plus a reference
    /// to the asset with fixed values such as the frame-rate target.
    /// </summary>
    [System.Serializable]
    public class InitializationSettings : ASettings
    {
        #region Variables

        /// <summary>
        /// Pre-Defined values that will be set when initializing the game.
        /// </summary>
        [Header("Pre-Defined"),
        Tooltip("Collection of Pre-Defined values that will be set when initializing the game that are \"hard-coded\" into the settings.")]
        public InitializationSettingsSO settings;

        [Header("Runtime Definable"), SerializeField]
        private SakuraBool _firstTimePlaying;

        /// <summary>
        /// Just a random number between 0 and 100 (both inclusive), that will determine a player's fun value,
        /// to add more randomness to the game, whenever desired (another layer of variability).
        /// 
        /// Naturally, it will only be set once.
        /// </summary>
        [Tooltip("Random number between 0 and 100 (both inclusive) that will determine various random factors of a game (if desired).\n\nNaturally, it will only be set once."), SerializeField]
        private SakuraInt _funValue;

        [SerializeField]
        private SakuraInt _secondsPlayed;

        #endregion

        /// <summary>
        /// Value that determines if player is playing for the first time.
        /// </summary>
        public SakuraBool IsFirstTimePlaying
        {
            get
            {
                return _firstTimePlaying;
            }
        }

        /// <summary>
        /// Random value between 0 and 100 (both inclusive), that determines a player's fun value, which is a way to
        /// 
        /// add randomness when desired.
        /// 
        /// NOTE: WHENEVER IT'S SET ON FIRST TIME INIT, IT'S VALUE SHOULD NEVER CHANGE LATER.
        /// </summary>
        public SakuraInt FunValue
        {
            get
            {
                return _funValue;
            }
        }

        /// <summary>
        /// Number of seconds played in total with the game (per save file wether its used or not).
        /// </summary>
        public SakuraInt SecondsPlayed
        {
            get
            {
                return _secondsPlayed;
            }
        }

        /// <summary>
        /// Checks if there are any predefined settings in serialized fields that have been defined in the Unity's Inspector
        /// </summary>
        public override void CheckPreDefinedSettings()
        {
        }

        /// <summary>
        /// Checks if DEBUG MODE is turned on, as to activate messages that could help with debugging issues and such.
        /// </summary>
        public override void CheckIfDebugModeIsOn()
        {
        }

        /// <summary>
        /// Called in <see cref="Singleton{GameSettingsManager}.Awake()"/>, where all intended initial values, or settings, should be checked out
        /// 
        /// Even if it's checking nothing, should be implemented still.
        /// </summary>
        public override void OnAwake()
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
            // Runs on More Effective Coroutines' SlowUpdate segment, which fires less often than
            // Update. The seconds count relies on the WaitForSeconds inside, not on how often the
            // segment updates.
            Timing.RunCoroutine(EUpdateSecondsPlayed(), Segment.SlowUpdate);
        }

        /// <summary>
        /// Coroutine to update seconds played, as this should be updated during all the time someone is playing
        /// the game in a specific save file (increment peek of about 100 hours to prevent bug exploitin).
        /// </summary>
        /// <returns></returns>
        private IEnumerator<float> EUpdateSecondsPlayed()
        {
            // Starts from the loaded total, so OnStart must run after saved values are loaded, or
            // counting restarts from the inspector value.
            int secondsCounter = _secondsPlayed.LocalValue;
            // Caps the counter at 359999 seconds, about 100 hours, the last increment happening
            // when the counter is 359998. After that the coroutine ends and the value stays fixed
            // for the session.
            while (secondsCounter <= 359998)
            {
                // Counts whole waited seconds, so elapsed time is not summed from frame deltas.
                yield return Timing.WaitForSeconds(1f);// Wait for one second between every call, insted of using deltatime. It's much cheaper.

                secondsCounter++;
                _secondsPlayed.LocalValue = secondsCounter;
            }
        }
    }
}
