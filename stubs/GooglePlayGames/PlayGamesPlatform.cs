// Stand-in for GooglePlayGames (Google Play Games plugin for Unity): PlayGamesPlatform, a social
// platform that, once activated, becomes UnityEngine.Social.Active. It is the in-memory
// UnityEngine.SocialPlatforms.Local platform: sign-in succeeds, reports are kept in Local's
// records and printed.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    /// <summary>Client settings (kept, unused).</summary>
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    /// <summary>The Google Play Games social platform.</summary>
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform _instance;

        public static bool DebugLogEnabled { get; set; }

        public PlayGamesClientConfiguration Configuration { get; private set; }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance.Configuration = configuration;
        }

        /// <summary>Makes this platform UnityEngine.Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }
    }
}
