using System; // For debug messages
using System.Collections;

#region Class Description
//  Description of the class InitializationManager.
//
//  This class applies the target frame rate, sets the fun value on first play
//  and marks the first play as done once the game has started.
//------------END OF Class Description---------------
#endregion

namespace Sakura.Core
{
    /// <summary>
    /// Applies the frame-rate target and, on first launch only, rolls FunValue and then clears the
    /// first-time flag.
    /// </summary>
    [Serializable]
    public class InitializationManager : Singleton<InitializationManager>
    {
        #region Methods

        #region Unity defined methods

        #region ~ Awake ~
        /// <summary>
        /// Called when instance of class is being loaded
        /// </summary>
        private void Awake()
        {
            // Read from the InitializationSettingsSO asset. Its inspector range limits this to
            // 30..60, with 60 as the default.
            UnityEngine.Application.targetFrameRate = GameSettingsManager.Instance.initializationSettings.settings.targetFrameRate;

            if(GameSettingsManager.Instance.IsFirstTimePlaying.LocalValue)
            {
                // Range with int arguments excludes the upper bound, so 101 yields 0..100
                // inclusive.
                GameSettingsManager.Instance.FunValue.LocalValue = UnityEngine.Random.Range(0, 101);
                // Frozen after the first roll. The field's own doc says FunValue must never change
                // after first-time init.
                GameSettingsManager.Instance.FunValue.IsLocalValueFrozen = true;
            }
        }
        #endregion

        #region ~ Start ~
        /// <summary>
        /// Called before first frame of class initialization.
        /// 
        /// Should be used to handle Settings instance values.
        /// </summary>
        protected override void Start()
        {
            base.Start(); // SingletonPersistentPaused Members

            // The flag is cleared in a coroutine rather than here, so every other Start that
            // checks IsFirstTimePlaying this frame still sees true.
            if(GameSettingsManager.Instance.IsFirstTimePlaying.LocalValue)
            {
                StartCoroutine(ELateStart());
            }
        }
        #endregion
        #endregion

        #region Coroutines
        private IEnumerator ELateStart()
        {
            // Waits one frame before clearing the flag, for the reason given in Start.
            yield return null;
            GameSettingsManager.Instance.IsFirstTimePlaying.LocalValue = false;
            GameSettingsManager.Instance.IsFirstTimePlaying.IsLocalValueFrozen = true;

            // Saved at once, so the cleared flag and the rolled FunValue persist even if the
            // session ends before another save.
            Singleton<SakuraVariableManager>.Instance.SaveNonIDSpecificValues();
        }
        #endregion
        #endregion
    }
}
