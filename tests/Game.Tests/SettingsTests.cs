/*
 * Drives the settings menu through the same text commands a player session takes, then reads the
 * printed scene dump to check camera spots, control values, statistics, music and backgrounds.
 * OnTitle and InSettingsMenu give the tests their start. Values are written in one run and read by
 * a fresh run on the same save folder. Several tests restart part way to prove that what the menu
 * set lasts into the next run.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Sakura.Core;
using Xunit;
using BoardType = Board.BoardType;

namespace Game.Tests
{
    /// <summary>
    /// The settings menu (J22) with the audio and video controls in it (J4, J5), and the music and
    /// backgrounds that follow its settings (J23).
    /// </summary>
    public class SettingsTests
    {
        /// <summary>A start on the title (the tutorial counted as cleared), with the given moves and seconds played saved.</summary>
        public static Session OnTitle(int moves = 0, int seconds = 0)
        {
            var session = new Session();
            Build.Bool("TutorialCleared").LocalValue = true;
            Build.Int("PEGPiecesMoved").LocalValue = moves;
            GameSettingsManager.Instance.SecondsPlayed.LocalValue = seconds;
            // Writing every value now is what puts the tutorial flag, move count and seconds into
            // the save folder. The restart then starts the game afresh on that folder, so the
            // returned session begins with them loaded.
            SakuraVariableManager.Instance.SaveAllValues();
            return session.Restart();
        }

        /// <summary>A start on the title and the settings menu entered from there.</summary>
        public static Session InSettingsMenu()
        {
            Session session = OnTitle();
            // The waits let the title come up before the click, and let the move into the menu end
            // before the caller's own commands.
            session.Run("wait 2", "click Title Settings Button", "wait 1.5");
            return session;
        }

        [Fact]
        public void TheMenuIsEnteredFromTheTitleAndABoardAndLeftBackThereWithItsValuesSaved()
        {
            var session = InSettingsMenu();
            string shown = session.Run("show");
            // The camera at (0, 20) marks the settings menu. After leaving, the camera is at (0,
            // 0) on the title and the showcase is no longer listed.
            Assert.Contains("Main Camera (0, 20)", shown);
            Assert.Contains("Settings Area/Stats Canvas (8, 16) canvas=on", shown);
            Assert.Contains("Settings Area/Settings Showcase (-8, 13)", shown);
            session.Run("set Animation Speed 5", "set Hints off", "set BGM Track 2 on");
            Assert.Contains("text=\"5\"", session.Run("show Animation Speed Text"));
            shown = session.Run("click Exit Button", "wait 1.5", "show");
            Assert.Contains("Main Camera (0, 0)", shown);
            Assert.Contains("Settings Area/Animation Canvas (-8, 16) canvas=off", shown);
            Assert.DoesNotContain("Settings Showcase", shown);

            // The second way in is from a board. Escape there returns the camera to the board's
            // spot (25, 6) and counts as one back-button action.
            session.Run("click Play Button", "wait 3", "click Board Triangle/Select", "wait 7", "click Settings Button", "wait 1.5");
            Assert.Contains("Main Camera (0, 20)", session.Run("show Main Camera"));
            Assert.Contains("Main Camera (25, 6)", session.Run("key Escape", "wait 1.5", "show Main Camera"));
            Assert.Equal(1, MobileBackButton.Instance._DebugActionCount);

            // Restart has already disposed the first session, so only the new one needs the using
            // block. Its reads prove the slider, hint toggle and track choice were saved.
            using (session = session.Restart())
            {
                shown = session.Run("wait 1", "show Settings Area");
                Assert.Contains("Animation Speed (-8, 16) slider=5", shown);
                Assert.Contains("Hints (-8, 16) toggle=off", shown);
                Assert.Contains("BGM Track 2 (-8, 23) toggle=on", shown);
            }
        }

        [Fact]
        public void TheSpeedsShortenTheAnimationsHintsOffShowNoOutlinesAndThePreviewsPlayAndPause()
        {
            using Session session = InSettingsMenu();
            PEGPieceManagerSO pegs = PEGPieceManager.Instance.settings;
            (float board, float intro, float jump) = (MainScene.BoardSettings.IntroTime, pegs.LevelIntroMoveTime, pegs.MoveTransitionTime);
            // After one click and half a second, the path showcase is no longer at (-6, 13). A
            // second click has it listed there again at once.
            Assert.DoesNotContain("Path Showcase (-6, 13)", session.Run("click Preview Toggle", "wait 0.5", "show Path Showcase"));
            Assert.Contains("Path Showcase (-6, 13)", session.Run("click Preview Toggle", "show Path Showcase"));
            Assert.Contains("Red Hint", session.Run("show Settings Showcase"));
            Assert.DoesNotContain("Red Hint", session.Run("set Hints off", "show Settings Showcase"));

            // Speed 7 makes the factor 2 of the default 1: every board and peg animation takes half the time.
            session.Run("set Animation Speed 7", "set PEG Speed 7");
            Assert.Equal((board / 2f, intro / 2f, jump / 2f), (MainScene.BoardSettings.IntroTime, pegs.LevelIntroMoveTime, pegs.MoveTransitionTime));
            session.Run("click Exit Button", "wait 1.5", "click Play Button", "wait 3", "click Board Triangle/Select", "wait 7", "click Level 1", "wait 1.5");
            // Index 0 is taken as the layout of Level 1, so its pegs must sit exactly where the
            // clicked level placed its clones.
            var level = Levels.Generate(BoardType.Triangle, 0);
            string holes = session.Run("show Board Triangle"), pegsShown = session.Run("show Red Peg Pool", "show Blue Peg Pool");
            foreach (var (hole, _) in level.pegs)
            {
                // The hole's position is cut from the board dump, e.g. "Board Triangle/Hole 3 (1,
                // 2)" gives "(1, 2)". The space after the number keeps Hole 1 from matching Hole
                // 12.
                string position = Regex.Match(holes, @"Board Triangle/Hole " + hole + @" (\([^)]*\))").Groups[1].Value;
                Assert.Contains("Peg(Clone) " + position, pegsShown);
            }
            // With hints off, picking the first peg of the solution must leave no outline clones
            // in the pools.
            Assert.DoesNotContain("Outline(Clone)", session.Run($"click Board Triangle/Hole {level.solution[0].from}", "show Object Pools"));
        }

        [Fact]
        public void TheStatisticsShowTheMovesWithASpaceEveryThreeDigitsAndTheSecondsPlayed()
        {
            using Session session = OnTitle(12345, 3725);
            // 3725 seconds is 1 h 2 min 5 s. The clock keeps counting through the two-second wait,
            // so 06 or 07 is accepted, and three seconds more give 09 or 10.
            string shown = session.Run("wait 2", "click Title Settings Button", "show Stats Canvas");
            Assert.Contains("Moves Done (8, 16) text=\"12 345\"", shown);
            Assert.Matches("Time Played \\(8, 16\\) text=\"01:02:0[67]\"", shown);
            Assert.Matches("text=\"01:02:(09|10)\"", session.Run("wait 3", "show Time Played"));

            Build.Int("PEGPiecesMoved").LocalValue = 100000;
            // The count is raised while the game runs, so leaving and entering again fills the
            // stats anew. 100000 is over what the label holds and shows as 99 999+.
            shown = session.Run("click Exit Button", "wait 1.5", "click Title Settings Button", "show Moves Done");
            Assert.Contains("text=\"99 999+\"", shown);
        }

        [Fact]
        public void TheChosenTrackPlaysAndTheChosenBackgroundShows()
        {
            var session = InSettingsMenu();
            Assert.Contains("BGM (0, 0) playing=BGM 1", session.Run("show BGM"));
            Assert.Equal(new[] { "Squares" }, Backgrounds(session));
            string shown = session.Run("set BGM Track 3 on", "show BGM", "show BGM Tracks");
            Assert.Contains("BGM (0, 0) playing=BGM 3", shown);
            Assert.Contains("BGM Track 1 (-8, 23) toggle=off", shown);
            session.Run("set Background Triangles on");
            Assert.Equal(new[] { "Triangles" }, Backgrounds(session));
            session.Run("set Background None on");
            Assert.Empty(Backgrounds(session));
            // Escape leaves the menu before the restart, and the restarted run must still play
            // track 3 and show Circles.
            session.Run("set Background Circles on", "key Escape", "wait 1.5");

            using (session = session.Restart())
            {
                Assert.Contains("BGM (0, 0) playing=BGM 3", session.Run("wait 1", "show BGM"));
                Assert.Equal(new[] { "Circles" }, Backgrounds(session));
            }
        }

        /// <summary>The backgrounds shown.</summary>
        private static string[] Backgrounds(Session session) => Regex.Matches(session.Run("show Background Particles"), @"Background Particles/(\w+)")
            .Select(m => m.Groups[1].Value).ToArray();
    }
}
