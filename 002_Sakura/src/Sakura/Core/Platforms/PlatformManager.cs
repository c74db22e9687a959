using Sakura.Core.Extras.Achievements;
using UnityEngine;

namespace Sakura.Core.Platforms
{
    /// <summary>
    /// The game's single entry point to the store platform: each call is handed on to the scene's
    /// APlatform (the one assigned, else the first one found). Achievement indices are positions in
    /// AchievementManager's preloaded achievements.
    /// </summary>
    public class PlatformManager : Singleton<PlatformManager>
    {
        [SerializeField]
        private APlatform _platform = null;

        /// <summary>
        /// The platform calls go to; null when the scene has none, and then every call does nothing.
        /// </summary>
        public APlatform Platform
        {
            get
            {
                if (_platform == null)
                {
                    _platform = FindObjectOfType<APlatform>();
                }
                return _platform;
            }
        }

        public void AttemptToOpenRateGameScreen()
        {
            if (Platform != null) Platform.AttemptToOpenRateGameScreen();
        }

        public void AttemptToUnlockAchievement(AchievementSO toUnlock)
        {
            if (Platform != null) Platform.AttemptToUnlockPlatformAchievement(toUnlock);
        }

        public void Debug_ResetAllPlatformAchievementsProgress()
        {
            if (Platform != null) Platform.Debug_ResetAllPlatformAchievementsProgress();
        }

        public void Debug_ResetPlatformAchievement(int index)
        {
            if (Platform != null) Platform.Debug_ResetAchievementProgress(Singleton<AchievementManager>.Instance.preLoadedAchievements[index]);
        }

        public void Debug_UnlockPlatformAchievement(int index)
        {
            if (Platform != null) Platform.AttemptToUnlockPlatformAchievement(Singleton<AchievementManager>.Instance.preLoadedAchievements[index]);
        }
    }
}
