// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity engine): the social API
// facade over the active platform, its interfaces, and `Local`, an in-memory platform. Sign-in
// always succeeds. Reports are kept in Local's static records (host-facing) and printed, one line
// each, to standard output ("Social: achievement <id> reported <progress>", "Social: score
// <score> posted to <board>"). Callbacks run at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>An achievement and its progress (0..100).</summary>
    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }

        public bool completed
        {
            get { return percentCompleted >= 100d; }
        }
    }

    /// <summary>The signed-in user of a <see cref="Local"/> platform.</summary>
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get { return "Player"; } }
        public string id { get { return "local-player"; } }

        /// <summary>Signs in (always succeeds).</summary>
        public void Authenticate(Action<bool> callback)
        {
            if (!authenticated)
            {
                authenticated = true;
                Local.SignIns++;
                Console.WriteLine("Social: signed in");
            }
            callback?.Invoke(true);
        }

        internal void SignOut()
        {
            authenticated = false;
        }
    }

    /// <summary>The in-memory social platform; its records are shared by every platform instance.</summary>
    public class Local : ISocialPlatform
    {
        #region Records (host-facing)
        /// <summary>Achievement id -> last progress reported.</summary>
        public static readonly Dictionary<string, double> ReportedAchievements = new Dictionary<string, double>();

        /// <summary>Every progress report in order (id, progress).</summary>
        public static readonly List<KeyValuePair<string, double>> ProgressReports = new List<KeyValuePair<string, double>>();

        /// <summary>Every score posted in order (board, score).</summary>
        public static readonly List<KeyValuePair<string, long>> PostedScores = new List<KeyValuePair<string, long>>();

        /// <summary>How many sign-ins happened.</summary>
        public static int SignIns;

        /// <summary>How many times an achievements / leaderboard screen was asked for.</summary>
        public static int AchievementsUIShown, LeaderboardUIShown;

        private static readonly List<LocalUser> Users = new List<LocalUser>();

        /// <summary>Clears the records and signs every user out.</summary>
        public static void ResetRecords()
        {
            ReportedAchievements.Clear();
            ProgressReports.Clear();
            PostedScores.Clear();
            SignIns = 0;
            AchievementsUIShown = 0;
            LeaderboardUIShown = 0;
            Users.ForEach(u => u.SignOut());
        }
        #endregion

        private readonly LocalUser _user = new LocalUser();

        public Local()
        {
            Users.Add(_user);
        }

        public ILocalUser localUser
        {
            get { return _user; }
        }

        public void Authenticate(Action<bool> callback)
        {
            _user.Authenticate(callback);
        }

        /// <summary>Records the progress (only while signed in; the callback gets false otherwise).</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!_user.authenticated || string.IsNullOrEmpty(achievementID))
            {
                callback?.Invoke(false);
                return;
            }
            ReportedAchievements[achievementID] = progress;
            ProgressReports.Add(new KeyValuePair<string, double>(achievementID, progress));
            Console.WriteLine("Social: achievement " + achievementID + " reported " + progress.ToString(CultureInfo.InvariantCulture));
            callback?.Invoke(true);
        }

        /// <summary>Records the score (only while signed in; the callback gets false otherwise).</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            PostedScores.Add(new KeyValuePair<string, long>(board, score));
            Console.WriteLine("Social: score " + score + " posted to " + board);
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(ReportedAchievements.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
        }

        public void ShowAchievementsUI()
        {
            AchievementsUIShown++;
            Console.WriteLine("Social: achievements screen shown");
        }

        public void ShowLeaderboardUI()
        {
            ShowLeaderboardUI(null);
        }

        public void ShowLeaderboardUI(string board)
        {
            LeaderboardUIShown++;
            Console.WriteLine("Social: leaderboard screen shown" + (board == null ? string.Empty : " for " + board));
        }
    }
}

namespace UnityEngine
{
    /// <summary>The social API: forwards to <see cref="Active"/> (a <see cref="Local"/> platform until another is activated).</summary>
    public static class Social
    {
        private static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get { return _active ?? (_active = new Local()); }
            set { _active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}
