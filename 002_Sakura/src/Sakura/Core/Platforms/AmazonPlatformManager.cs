/*
 * A platform that does nothing: every hook and the sign-in method are empty. IsLoggedIn returns
 * true, so the base wrappers pass their sign-in check and reach these empty hooks.
 * CanUsePlatformTools returns false.
 */
using Sakura.Core.Extras.Achievements;
using UnityEngine;

namespace Sakura.Core.Platforms
{
    public class AmazonPlatformManager : APlatform
    {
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
                // Always true, so the base wrappers are gated only by the settings flags.
                return true;
            }
        }
        #endregion

        #region Core Platform Featurres
        public override void AttemptToLogIn()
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

        #region Achievements Management
        protected override void _Debug_ResetAllPlatformAchievementsProgress()
        {
        }
        protected override void _Debug_ResetAchievementProgress(AchievementSO toReset)
        {
        }
        
        // NAME MATCHES FUNCTION CALL ON PARENT CLASS. FOLLOW THE CONVENTION.
        protected override void _AttemptToShowAchievementsScreen()
        {
        }
        protected override void _AttemptToUnlockPlatformAchievement(AchievementSO toUnlock)
        {
        }
        #endregion
    }
}
