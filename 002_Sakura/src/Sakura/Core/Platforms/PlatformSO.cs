using UnityEngine;

namespace Sakura.Core.Platforms
{
    /// <summary>
    /// What a store platform offers (achievements, their screen, rating) and where the rating goes.
    /// Each APlatform reads it before calling its hooks.
    /// </summary>
    [CreateAssetMenu(fileName = "Platform Settings", menuName = "Platforms/Platform Settings", order = 1)]
    public class PlatformSO : CustomScriptableObject
    {
        [Header("Achievements")]
        public bool hasAchievements;
        public bool hasAchievementsScreen;

        [Header("Rating")]
        public bool gameCanBeRated;
        /// <summary>
        /// Store page opened by AttemptToRateGame.
        /// </summary>
        public string gameRateLink = string.Empty;
        /// <summary>
        /// Prefab of the rate prompt (RateTheGame) instantiated by AttemptToOpenRateGameScreen.
        /// </summary>
        public GameObject gameRateScreen;
    }
}
