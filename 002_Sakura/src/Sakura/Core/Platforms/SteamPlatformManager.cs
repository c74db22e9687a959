/*
 * The Steam backend. IsLoggedIn and CanUsePlatformTools both return false, so every base wrapper
 * that checks IsLoggedIn stops before reaching a hook, and every hook is empty anyway. Start
 * passes to APlatform.Start, which calls the empty AttemptToLogIn.
 */
using System.Collections.Generic;
using UnityEngine;
using Sakura.Core.Extras.Achievements;
using MovementEffects;
using System.Text;

namespace Sakura.Core.Platforms
{
    public class SteamPlatformManager : APlatform
    {
        private bool _loggedIn;

        #region Platform Constructors
        protected override bool CanUsePlatformTools
        {
            get
            {
                return false;
            }
        }

        protected override bool IsLoggedIn
        {
            get
            {
                // Always false, so achievement reset, unlock and the achievements screen are all
                // blocked by the base class.
                return false;
            }
        }
        #endregion

        #region Core Platform Featurres
        public override void AttemptToLogIn()
        {
        }
        #endregion

        #region Achievements Management
        protected override void _AttemptToShowAchievementsScreen()
        {

        }

        protected override void _Debug_ResetAllPlatformAchievementsProgress()
        {

        }
        protected override void _Debug_ResetAchievementProgress(AchievementSO toReset)
        {

        }
        
        protected override void _AttemptToUnlockPlatformAchievement(AchievementSO toUnlock)
        {
        }
        #endregion

        #region Rating Management
        public override void AttemptToRateGame()
        {
        }
        public override void AttemptToOpenRateGameScreen()
        {
        }
        #endregion

        #region Mono Functions
        protected override void Start()
        {
            // The base Start calls AttemptToLogIn, which is empty here.
            base.Start();
        }

        protected void OnDestroy()
        {
        }
        #endregion

        /// <summary>
        /// A coroutine for the MovementEffects Timing scheduler. It waits one frame and then ends.
        /// </summary>
        private IEnumerator<float> ESlowUpdate()
        {
            yield return Timing.WaitForOneFrame;
        }

        private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
        {
        }
    }
}
