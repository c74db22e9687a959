/*
 * Runs platform features through Unity's Social API, backed by Google Play Games. Awake builds a
 * default configuration, activates PlayGamesPlatform and starts sign-in. IsLoggedIn reads
 * Social.localUser.authenticated. Unlocking reports full progress against googlePlayID, and rating
 * either opens a link or instantiates a screen when gameCanBeRated is set. Both reset hooks do
 * nothing.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Sakura.Core.Extras.Achievements;
using Sakura.Core;

namespace Sakura.Core.Platforms
{
    public class GooglePlayPlatformManager : APlatform
    {
        #region Platform Constructors
        protected override bool CanUsePlatformTools
        {
            get
            {
                return true;
            }
        }

        protected override bool IsLoggedIn
        {
            get
            {
                // This reflects the live state of Social authentication, so it changes once a
                // sign-in finishes.
                return Social.localUser.authenticated;
            }
        }
        #endregion

        #region Core Platform Featurres
        public override void AttemptToLogIn()
        {
            if (!IsLoggedIn)
            {
                // The result is ignored here; later calls read it through IsLoggedIn. The guard
                // skips the call if the user is already signed in, for example when Start repeats
                // the attempt made in Awake.
                Social.localUser.Authenticate((success) => { });
            }
        }
        #endregion

        #region Rating Management
        public override void AttemptToRateGame()
        {
            if (settings.gameCanBeRated)
            {
                // Opens the gameRateLink from settings.
                Application.OpenURL(settings.gameRateLink);
            }
        }
        public override void AttemptToOpenRateGameScreen()
        {
            if (settings.gameCanBeRated)
            {
                // Creates a copy of the gameRateScreen object from settings.
                Instantiate(settings.gameRateScreen);
            }
        }
        #endregion

        #region Achievements Management
        // NAME MATCHES FUNCTION CALL ON PARENT CLASS. FOLLOW THE CONVENTION.
        protected override void _AttemptToShowAchievementsScreen()
        {
            Social.ShowAchievementsUI();
        }
        protected override void _Debug_ResetAllPlatformAchievementsProgress()
        {
            // Do Nothing
        }
        protected override void _Debug_ResetAchievementProgress(AchievementSO toReset)
        {
            // Do Nothing
        }
        protected override void _AttemptToUnlockPlatformAchievement(AchievementSO toUnlock)
        {
            if (!CanUsePlatformTools)
            {
                return;
            }
            
            if (IsLoggedIn)
            {
                // 100 means fully complete, which unlocks the achievement. The callback result is
                // ignored.
                Social.ReportProgress(toUnlock.googlePlayID, 100d, (success) => { });
            }
        }
        #endregion

        #region Mono Functions
        protected override void Awake()
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();

            // InitializeInstance and Activate run before sign-in, so that Social calls go through
            // Play Games.
            PlayGamesPlatform.InitializeInstance(config);
            // Recommended for debugging:
            PlayGamesPlatform.DebugLogEnabled = true;

            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();

            // Sign-in starts during Awake. APlatform.Start tries again later, and that attempt
            // does nothing if the user is already authenticated.
            AttemptToLogIn();
            base.Awake();
        }
        #endregion
    }
}
