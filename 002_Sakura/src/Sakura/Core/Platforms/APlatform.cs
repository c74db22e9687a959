/*
 * The abstract base for platform backends. Each public wrapper checks a settings flag and
 * IsLoggedIn before calling the protected underscore-prefixed hook that subclasses implement, so a
 * hook never runs when the feature is off or the user is signed out. Start calls AttemptToLogIn,
 * and Awake is an empty virtual method that subclasses can override.
 */
using Sakura.Core.Extras.Achievements;
using UnityEngine;

namespace Sakura.Core.Platforms
{
    public abstract class APlatform : CustomMonoBehaviour
    {
        #region Variables & Properties
        [SerializeField]
        public PlatformSO settings = null;

        /// <summary>
        /// Used by subclasses inside their own hooks; the base wrappers do not check it.
        /// </summary>
        protected abstract bool CanUsePlatformTools { get; }
        protected abstract bool IsLoggedIn { get; }
        #endregion

        #region Functions
        // Debug Functions
        protected abstract void _Debug_ResetAllPlatformAchievementsProgress();
        protected abstract void _Debug_ResetAchievementProgress(AchievementSO toReset);
        
        // Core Platform Feature Functions
        public abstract void AttemptToLogIn();

        // Rating Functions
        public abstract void AttemptToRateGame();
        public abstract void AttemptToOpenRateGameScreen();
        

        // Reward Systems | Achievement Systems
        protected abstract void _AttemptToShowAchievementsScreen();
        protected abstract void _AttemptToUnlockPlatformAchievement(AchievementSO toUnlock);
        
        public void Debug_ResetAllPlatformAchievementsProgress()
        {
            // Requires the hasAchievements flag and a signed-in user.
            if (settings.hasAchievements && IsLoggedIn)
            {
                _Debug_ResetAllPlatformAchievementsProgress();
            }
        }
        
        public void Debug_ResetAchievementProgress(AchievementSO toReset)
        {
            if (settings.hasAchievements && IsLoggedIn)
            {
                _Debug_ResetAchievementProgress(toReset);
            }
        }
        
        public void AttemptToShowAchievementsScreen()
        {
            // This one checks hasAchievementsScreen rather than hasAchievements.
            if (settings.hasAchievementsScreen && IsLoggedIn)
            {
                _AttemptToShowAchievementsScreen();
            }
        }

        public void AttemptToUnlockPlatformAchievement(AchievementSO toUnlock)
        {
            if (settings.hasAchievements && IsLoggedIn)
            {
                _AttemptToUnlockPlatformAchievement(toUnlock);
            }
        }
        #endregion

        #region Mono Functions
        protected virtual void Start()
        {
            // Sign-in is attempted at Start, after every Awake has run.
            AttemptToLogIn();
        }

        protected virtual void Awake()
        {
        }
        #endregion
    }
}
