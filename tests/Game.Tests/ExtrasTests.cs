/*
 * Tests the Main scene's features beside play by driving a Session with scripted commands ("wait",
 * "click", "key", "set", "touch", "show") and checking its text output, the platform lines
 * prefixed "Social:" and saved values read through Build. Saved state carries across Restart: a
 * test sets values, calls SakuraVariableManager.Instance.SaveAllValues, then restarts so the next
 * start reads them back. Clear is a bounded jump search that PlayTheBroDuckLevel uses to clear one
 * level with a chosen number of red moves, so the achievement rule can be tested from both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using Sakura.Core;
using Sakura.Core.Extras.Achievements;
using Sakura.Core.Extras.Leaderboards;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using PieceType = PEGPiece.PieceType;

namespace Game.Tests
{
    /// <summary>
    /// What the Main scene offers beside play: the bro-duck achievement and the rate prompt through
    /// the platform, the social links, quit, the secret code, the in-game console and the
    /// leaderboard (J18, J19, J24-J28).
    /// </summary>
    public class ExtrasTests
    {
        /// <summary>
        /// The test taps a wrong start and then this code without its last letter, so the area
        /// opens only when the final letter is tapped.
        /// </summary>
        private const string SecretCode = "AMIALIEAMIEMILAIAIAMALIEIAMEMILAIAIAMME";

        /// <summary>The taps that clear the first Triangle level.</summary>
        private static readonly string[] ClearTriangleLevel1 = Levels.Generate(Board.BoardType.Triangle, 0).solution
            .SelectMany(m => new[] { "click Board Triangle/Hole " + m.from, "click Board Triangle/Hole " + m.to }).ToArray();

        /// <summary>
        /// Jumps (at most six) that clear the level from its start, with a number of red moves that
        /// the predicate accepts; null when there are none. A jump over another colour leaves the
        /// jumped peg, as the game does, and the search stops where the game sees the level cleared.
        /// </summary>
        private static List<(int from, int to)> Clear(Board.BoardType board, IEnumerable<(int hole, PieceType type)> start, Func<int, bool> redMovesWanted)
        {
            // Hole-to-colour map of the current position, changed in place by each tried jump and
            // restored when the jump is undone.
            var pegs = start.ToDictionary(p => p.hole, p => p.type);
            // Worked out once from the start, so a level of a single colour counts as cleared at
            // one peg of that colour even though the other colour count is zero.
            bool onlyRed = !pegs.ContainsValue(PieceType.Blue), onlyBlue = !pegs.ContainsValue(PieceType.Red);
            // Shared path of jumps; when Search returns true it still holds the full clear, which
            // is what Clear returns.
            var moves = new List<(int from, int to)>();
            bool Search(int redMoves)
            {
                int red = pegs.Values.Count(t => t == PieceType.Red), blue = pegs.Count - red;
                // moves.Count > 0 keeps the start itself from counting; a clear whose red count
                // the predicate rejects returns false, so the caller undoes its jump and tries the
                // next.
                if ((red == 1 && blue == 1) || (red == 1 && onlyRed) || (blue == 1 && onlyBlue)) { return moves.Count > 0 && redMovesWanted(redMoves); }
                // Depth cap: a position still uncleared after six jumps is a dead end.
                if (moves.Count == 6) { return false; }
                // ToList takes a snapshot because pegs changes inside the loop; a jump needs its
                // from and over holes filled and its to hole empty.
                foreach (var (from, over, to) in Boards.Of(board).Jumps.Where(j => pegs.ContainsKey(j.from) && pegs.ContainsKey(j.over) && !pegs.ContainsKey(j.to)).ToList())
                {
                    PieceType moved = pegs[from], jumped = pegs[over];
                    pegs.Remove(from);
                    pegs[to] = moved;
                    // Red over red removes the jumped peg (one fewer peg); red over blue leaves
                    // it, so the count stays the same.
                    if (jumped == moved) { pegs.Remove(over); }
                    moves.Add((from, to));
                    // Only jumps whose moving peg is red add to the count the predicate later
                    // judges.
                    if (Search(redMoves + (moved == PieceType.Red ? 1 : 0))) { return true; }
                    moves.RemoveAt(moves.Count - 1);
                    // Undo in reverse order: empty the landing hole, put the jumped peg back
                    // (harmless if it never left) and return the mover to its start.
                    pegs.Remove(to);
                    pegs[over] = jumped;
                    pegs[from] = moved;
                }
                return false;
            }
            return Search(0) ? moves : null;
        }

        /// <summary>
        /// A start on the Circle board (unlocked, the tutorial cleared), its seventh level loaded
        /// (index 6: the bro-duck level), then the jumps of a clear that moves red pegs as wanted.
        /// </summary>
        private static Session PlayTheBroDuckLevel(Func<int, bool> redMovesWanted)
        {
            // The first session only writes the unlocks; the restart makes the game start with the
            // tutorial cleared and the Circle board open.
            var first = new Session();
            first.Run("wait 0.5");
            Build.Bool("TutorialCleared").LocalValue = true;
            Build.Bool("CircleBoardUnlocked").LocalValue = true;
            SakuraVariableManager.Instance.SaveAllValues();
            // The search runs before the restart on the generated level's pegs, so the taps below
            // match what the game loads.
            List<(int from, int to)> jumps = Clear(Board.BoardType.Circle, Levels.Generate(Board.BoardType.Circle, 6).pegs, redMovesWanted);
            Assert.True(jumps != null, "no clear of the Circle board's level 7 with such red moves");
            Session session = first.Restart();
            session.Run("wait 2", "click Play Button", "wait 3", "click Board Circle/Select", "wait 7", "click Board Circle/Level Selection/Level 7", "wait 8");
            session.Run(jumps.SelectMany(j => new[] { "click Board Circle/Hole " + j.from, "click Board Circle/Hole " + j.to, "wait 1.5" }).ToArray());
            // The count reaching 1 shows the game took the taps as a clear of the level.
            Assert.Equal(1, Build.Int("LevelsCleared").LocalValue);
            return session;
        }

        [Fact]
        public void ClearingTheBroDuckLevelMovingAtMostOneRedPegUnlocksTheAchievementOnThePlatform()
        {
            using Session session = PlayTheBroDuckLevel(redMoves => redMoves <= 1);
            // At most one red move satisfies the achievement, and it is reported to the platform
            // at full progress.
            Assert.Contains("Social: achievement CgkIbroduck_achievement reported 100", session.Output);
            Assert.True(Build.Bool(MainScene.BroDuckFlagId).LocalValue);
        }

        [Fact]
        public void ClearingTheBroDuckLevelMovingTwoRedPegsUnlocksNothing()
        {
            using Session session = PlayTheBroDuckLevel(redMoves => redMoves >= 2);
            // Two or more red moves clear the level but leave both the platform report and the
            // flag unset.
            Assert.DoesNotContain("Social: achievement", session.Output);
            Assert.False(Build.Bool(MainScene.BroDuckFlagId).LocalValue);
        }

        [Fact]
        public void TheBroDuckFlagUnlocksTheAchievementOnThePlatformAndEachStartReportsItAgain()
        {
            var session = new Session();
            session.Run("wait 0.5");
            // Before the flag is set, nothing has been reported.
            Assert.Empty(Local.ProgressReports);
            // Only output written after this point is checked, so the report must follow from
            // setting the flag.
            int start = session.Output.Length;
            // As GameManager.CheckIfLevelCleared sets it when the bro-duck level is cleared.
            Build.Bool(MainScene.BroDuckFlagId).LocalValue = true;
            Assert.Contains("Social: achievement CgkIbroduck_achievement reported 100", session.Output.Substring(start));
            // Unlocking stamps the achievement's date and freezes that value so it is not
            // overwritten.
            SakuraString date = AchievementManager.Instance.preLoadedAchievements[0].dateAchievementWasObtained;
            Assert.NotEqual(string.Empty, date.LocalValue);
            Assert.True(date.IsLocalValueFrozen);
            SakuraVariableManager.Instance.SaveAllValues();

            // With the flag saved, the restart reports the achievement again while starting, and
            // Local.ProgressReports holds exactly one entry.
            using (session = session.Restart())
            {
                Assert.Contains("Social: achievement CgkIbroduck_achievement reported 100", session.Output);
                Assert.Single(Local.ProgressReports);
            }
        }

        [Fact]
        public void TheRatePromptFadesInAtNineteenLevelsClearedAndItsButtonsCloseItOrRate()
        {
            var session = new Session();
            session.Run("wait 0.5");
            Build.Bool("TutorialCleared").LocalValue = true;
            // Eighteen saved clears, so clearing one level brings the count to nineteen, the point
            // where the prompt appears.
            Build.Int("LevelsCleared").LocalValue = 18;
            SakuraVariableManager.Instance.SaveAllValues();
            using (session = session.Restart())
            {
                session.Run("wait 2", "click Play Button", "wait 3", "click Board Triangle/Select", "wait 3", "click Board Triangle/Level Selection/Level 1", "wait 8");
                session.Run(ClearTriangleLevel1);
                Assert.Equal(19, Build.Int("LevelsCleared").LocalValue);
                // After fourteen seconds the prompt's background is fully opaque.
                Assert.Contains("Background (0, 0) color=#1A1A1AFF", session.Run("wait 14", "show Rate The Game(Clone)"));
                // Exit removes the prompt within 1.1 seconds without opening any address.
                Assert.Contains("not found", session.Run("click Exit Rate Button", "wait 1.1", "show Rate The Game(Clone)"));
                Assert.DoesNotContain("OpenURL", session.Output);

                // Cleared again, the first level leaves the count at 19: the prompt comes back.
                session.Run("wait 8", "click Previous Level", "wait 8");
                session.Run(ClearTriangleLevel1);
                session.Run("wait 14");
                // The Rate button opens the store page and then also closes the prompt.
                Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.exampledev.sakura", session.Run("click Rate Button"));
                Assert.Contains("not found", session.Run("wait 1.1", "show Rate The Game(Clone)"));
            }
        }

        [Fact]
        public void TheSecretCodeMovesTheCameraToTheSecretAreaAndAWrongLetterStartsOver()
        {
            using var session = new Session();
            session.Run("wait 2");
            string[] Letters(string code) => code.Select(letter => "click Letter " + letter).ToArray();
            // The leading "AME" is a wrong start; with the last letter still missing, the camera
            // must not move yet.
            session.Run(Letters("AME" + SecretCode.Substring(0, SecretCode.Length - 1)));
            Assert.DoesNotContain("Main Camera (0, -60)", session.Run("wait 1", "show Main Camera"));
            session.Run(Letters("E"));
            // The correct final letter sets its "Go Up" animator flag and the camera moves to the
            // secret area.
            Assert.True(session.Player.Find("Letter E").GetComponent<Animator>().GetBool("Go Up"));
            Assert.Contains("Main Camera (0, -60)", session.Run("wait 1", "show Main Camera"));
        }

        [Fact]
        public void TheConsoleTogglesShowsTheLogsHelpsAndWalksItsHistory()
        {
            using var session = new Session();
            session.Run("wait 0.5");
            Assert.DoesNotContain("Console UI", session.Run("show In-Game Console"));
            // BackQuote opens the console; each "touch 3" toggles it, closing and then reopening
            // it.
            Assert.Contains("Console UI (0, 0) canvas=on", session.Run("key BackQuote", "show In-Game Console"));
            Assert.DoesNotContain("Console UI", session.Run("touch 3", "show In-Game Console"));
            Assert.Contains("Console UI", session.Run("touch 3", "show In-Game Console"));

            // Messages sent to Unity's Debug.Log appear as console rows next to the help text.
            Debug.Log("a log the console mirrors");
            string help = session.Run("set Command Input help");
            Assert.Contains("loadscene <scene_name> <Single|Additive> - Loads the scene with the given name.", help);
            Assert.Contains("rallplatachs - Reset All Platform (Steam, Google Play, etc) Achievements Progress", help);
            string rows = session.Run("show Logs");
            Assert.Contains("text=\"a log the console mirrors\"", rows);
            Assert.Contains("text=\"quit - Closes the game.\"", rows);

            // clear leaves only the console's header row, so the help rows are gone.
            Assert.Contains("Sakura In-Game Console", session.Run("set Command Input clear", "show Logs"));
            Assert.DoesNotContain("quit - Closes the game.", session.Run("show Logs"));
            // UpArrow walks the command history from newest to oldest, and DownArrow walks forward
            // past the newest to an empty input.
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
            // prachs lists the achievements by index, and Bro Duck is index 0.
            Assert.Contains("0: Bro Duck", session.Run("set Command Input prachs"));

            // Index 1 has no achievement, and resetting prints nothing, so this output is empty.
            Assert.Equal(string.Empty, session.Run("set Command Input ulplatach 1", "set Command Input rplatach 0", "set Command Input rallplatachs"));
            Assert.Contains("Social: achievement CgkIbroduck_achievement reported 100", session.Run("set Command Input ulplatach 0"));
            Assert.Contains("Social: achievement CgkIbroduck_achievement reported 100", session.Run("set Command Input ulallplatachs"));

            // Without a mode the console is still present after the load; with Single the Logo
            // canvas shows.
            session.Run("set Command Input loadscene Logo");
            Assert.Contains("In-Game Console", session.Run("wait 0.1", "show"));
            session.Run("set Command Input loadscene Logo Single");
            Assert.Contains("Logo Canvas", session.Run("wait 0.1", "show"));

            using var again = session.Restart();
            // Additive loads Logo on top, so the Main scene's board menu stays visible beside it.
            again.Run("wait 0.5", "key BackQuote", "set Command Input loadscene Logo Additive");
            string both = again.Run("wait 0.1", "show");
            Assert.Contains("Logo Canvas", both);
            Assert.Contains("Board Menu (40, 0)", both);
            again.Run("set Command Input quit");
            Assert.True(again.Player.HasQuit);
        }

        [Fact]
        public void TheMainSceneLoadedAgainLeavesNoHandlerOfItsOldObjectsOnTheValuesThatStay()
        {
            using var session = new Session();
            // Reloads Main through the console so its old objects are destroyed while the stored
            // values stay.
            session.Run("wait 10", "key BackQuote", "set Command Input loadscene Main Single", "wait 2");
            SakuraVariableManager manager = SakuraVariableManager.Instance;
            // The values that cannot be stored sit in a private dictionary that only reflection
            // reaches.
            var nonStorable = (Dictionary<string, BaseSakuraVariableInstance>)typeof(SakuraVariableManager)
                .GetField("_nonStorableDatabase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            // Gathers every handler on every value's private ValueHasChanged event and keeps those
            // whose target is a destroyed Unity object, which compares equal to null.
            IEnumerable<string> left = manager.database.TemporalDatabase.Values.Concat(manager.database.PersistentDatabase.Values)
                .Concat(manager.database.NonIDSpecificPersistentDatabase.Values).Concat(nonStorable.Values)
                .SelectMany(v => (v.GetType().GetField("ValueHasChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(v) as Delegate)?.GetInvocationList() ?? new Delegate[0])
                .Where(h => h.Target is UnityEngine.Object target && target == null).Select(h => h.Target.GetType().Name + "." + h.Method.Name);
            // Any entry here is a handler still attached to an object destroyed by the reload.
            Assert.Empty(left);
        }

        [Fact]
        public void TheLeaderboardSignsInAndPostsTheScore()
        {
            using var session = new Session();
            session.Run("wait 0.5");
            // Records are cleared first, so each expected line must come from this one call.
            Local.ResetRecords();
            int start = session.Output.Length;
            // One call signs in, posts the score and shows the leaderboard screen, in that order.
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
            // Carriage returns are removed so the three lines match the expected text on any
            // platform's line endings.
            Assert.Contains("OpenURL: https://www.facebook.com/exampledev/\nOpenURL: https://twitter.com/exampledev/\nOpenURL: http://exampledev.example/devblog/", opened.Replace("\r", ""));
        }

        [Fact]
        public void TheQuitButtonFadesToBlackThenQuits()
        {
            using var session = new Session();
            session.Run("wait 0.5", "click Quit Button", "wait 0.8");
            // At 0.8 seconds the fade is still running and the game has not quit; by 1.1 seconds
            // it has.
            Assert.True(TransitionKit.Instance.IsInTransition);
            Assert.False(session.Player.HasQuit);
            session.Run("wait 0.3");
            Assert.True(session.Player.HasQuit);
        }
    }
}
