using Host;
using Sakura.Core.Extras.Leaderboards;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What the Main scene offers beside play: the bro-duck achievement and the rate prompt through
    /// the platform, the social links, quit, the secret code, the in-game console and the
    /// leaderboard (J18, J19, J24-J28).
    /// </summary>
    public class ExtrasTests
    {
        [Fact]
        public void TheConsoleTogglesShowsTheLogsHelpsAndWalksItsHistory()
        {
            using var session = new Session();
            session.Run("wait 0.5");
            Assert.DoesNotContain("Console UI", session.Run("show In-Game Console"));
            Assert.Contains("Console UI (0, 0) canvas=on", session.Run("key BackQuote", "show In-Game Console"));
            Assert.DoesNotContain("Console UI", session.Run("touch 3", "show In-Game Console"));
            Assert.Contains("Console UI", session.Run("touch 3", "show In-Game Console"));

            Debug.Log("a log the console mirrors");
            string help = session.Run("set Command Input help");
            Assert.Contains("loadscene <scene_name> <Single|Additive> - Loads the scene with the given name.", help);
            Assert.Contains("rallplatachs - Reset All Platform (Steam, Google Play, etc) Achievements Progress", help);
            string rows = session.Run("show Logs");
            Assert.Contains("text=\"a log the console mirrors\"", rows);
            Assert.Contains("text=\"quit - Closes the game.\"", rows);

            Assert.Contains("Sakura In-Game Console", session.Run("set Command Input clear", "show Logs"));
            Assert.DoesNotContain("quit - Closes the game.", session.Run("show Logs"));
            Assert.Contains("input=\"clear\"", session.Run("key UpArrow", "show Command Input"));
            Assert.Contains("input=\"help\"", session.Run("key UpArrow", "show Command Input"));
            Assert.Contains("input=\"clear\"", session.Run("key DownArrow", "show Command Input"));
            Assert.Contains("input=\"\"", session.Run("key DownArrow", "show Command Input"));
        }

        [Fact]
        public void TheConsoleCommandsReachTheFpsCounterAchievementsPlatformScenesAndQuit()
        {
            using var session = new Session();
            session.Run("wait 0.5", "key BackQuote");
            Assert.Contains("fps-counter=off", session.Run("show Debug Tools"));
            Assert.Contains("fps-counter=on", session.Run("set Command Input tfps", "show Debug Tools"));
            Assert.Contains("0: Bro Duck", session.Run("set Command Input prachs"));

            Assert.Equal(string.Empty, session.Run("set Command Input ulplatach 1", "set Command Input rplatach 0", "set Command Input rallplatachs"));
            Assert.Contains("Social: achievement CgkIbroduck_achievement reported 100", session.Run("set Command Input ulplatach 0"));
            Assert.Contains("Social: achievement CgkIbroduck_achievement reported 100", session.Run("set Command Input ulallplatachs"));

            session.Run("set Command Input loadscene Logo");
            Assert.Contains("In-Game Console", session.Run("wait 0.1", "show"));
            session.Run("set Command Input loadscene Logo Single");
            Assert.Contains("Logo Canvas", session.Run("wait 0.1", "show"));

            using var again = session.Restart();
            again.Run("wait 0.5", "key BackQuote", "set Command Input quit");
            Assert.True(again.Player.HasQuit);
        }

        [Fact]
        public void TheLeaderboardSignsInAndPostsTheScore()
        {
            using var session = new Session();
            session.Run("wait 0.5");
            Local.ResetRecords();
            int start = session.Output.Length;
            LeaderboardsManager.Instance.AttemptToPostScore(1234, MainScene.Leaderboard);
            string posted = session.Output.Substring(start);
            Assert.Contains("Social: signed in", posted);
            Assert.Contains("Social: score 1234 posted to CgkIlevels_cleared_leaderboard", posted);
            Assert.Contains("Social: leaderboard screen shown for CgkIlevels_cleared_leaderboard", posted);
        }

        [Fact]
        public void TheSocialButtonsOpenTheirAddresses()
        {
            using var session = new Session();
            string opened = session.Run("wait 0.5", "click Facebook Button", "click Twitter Button", "click Wordpress Button");
            Assert.Contains("OpenURL: https://www.facebook.com/exampledev/\nOpenURL: https://twitter.com/exampledev/\nOpenURL: http://exampledev.example/devblog/", opened.Replace("\r", ""));
        }

        [Fact]
        public void TheQuitButtonFadesToBlackThenQuits()
        {
            using var session = new Session();
            session.Run("wait 0.5", "click Quit Button", "wait 0.8");
            Assert.True(TransitionKit.Instance.IsInTransition);
            Assert.False(session.Player.HasQuit);
            session.Run("wait 0.3");
            Assert.True(session.Player.HasQuit);
        }
    }
}
