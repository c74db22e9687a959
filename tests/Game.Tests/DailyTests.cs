using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Text.RegularExpressions;
using Host;
using Sakura.Core;
using Sakura.Core.Tools;
using Xunit;
using BoardType = Board.BoardType;
using PieceType = PEGPiece.PieceType;

namespace Game.Tests
{
    /// <summary>
    /// The daily levels (J21): the daily button locked until 80 levels are cleared, the daily area
    /// with its boards, levels, countdown and way back; and the rules it rests on: the levels are
    /// made from the date, each can be played back to one red and one blue peg, and a start on the
    /// same day reads them back from their saved cache while an older day makes them again.
    /// </summary>
    public class DailyTests
    {
        /// <summary>
        /// Jumps (from, to) that play the pegs down to one red and one blue on the board (a
        /// same-colour jump removes the jumped peg, another colour only moves the jumping one),
        /// or null when there is none: depth-first searches over the positions, jumps that remove
        /// a peg tried first, each search with the jumps in another order and leaving off after
        /// twice as many positions as the one before (the last covers every position).
        /// </summary>
        private static List<(int from, int to)> Solve(BoardType board, IEnumerable<LevelPiece> pegs)
        {
            ulong filled = pegs.Aggregate(0UL, (f, p) => f | 1UL << p.boardHoleID);
            ulong blue = pegs.Where(p => p.pieceType == PieceType.Blue).Aggregate(0UL, (b, p) => b | 1UL << p.boardHoleID);
            var random = new Random(0);
            for (int limit = 1000; ; limit *= 2)
            {
                var jumps = Boards.Of(board).Jumps.OrderBy(j => random.Next()).Select(j => (from: 1UL << j.from, over: 1UL << j.over, to: 1UL << j.to, j)).ToArray();
                var seen = new HashSet<(ulong, ulong)> { (filled, blue) };
                // The positions on the way, each with the next of its jumps to try (removing ones first, then the others).
                var path = new List<(ulong f, ulong b, int next)> { (filled, blue, 0) };
                while (path.Count > 0 && seen.Count < limit)
                {
                    (ulong f, ulong b, int next) = path[path.Count - 1];
                    if (next == 2 * jumps.Length) { path.RemoveAt(path.Count - 1); continue; }
                    path[path.Count - 1] = (f, b, next + 1);
                    var (from, over, to, _) = jumps[next % jumps.Length];
                    bool moverBlue = (b & from) != 0, taking = moverBlue == ((b & over) != 0);
                    if ((f & from) == 0 || (f & over) == 0 || (f & to) != 0 || taking != next < jumps.Length) { continue; }
                    ulong taken = taking ? over : 0, nf = (f & ~from & ~taken) | to, nb = (b & ~from & ~taken) | (moverBlue ? to : 0);
                    int blues = BitOperations.PopCount(nb), reds = BitOperations.PopCount(nf) - blues;
                    if (reds == 1 && blues == 1)
                    {
                        return path.Select(step => jumps[(step.next - 1) % jumps.Length].j).Select(j => (j.from, j.to)).ToList();
                    }
                    if (reds > 0 && blues > 0 && seen.Add((nf, nb))) { path.Add((nf, nb, 0)); }
                }
                if (path.Count == 0) { return null; }
            }
        }

        /// <summary>Every daily level of the board, as the manager hands it to the game.</summary>
        private static List<CachedDailyLevel> DailyLevels(BoardType board) => Enumerable.Range(0, Boards.Of(board).Count)
            .Select(i => DailyLevelManager.Instance.GetDailyLevel(board, i)).ToList();

        /// <summary>Every daily level of the four boards: its board, and each peg's hole and colour.</summary>
        private static List<string> AllDailyLevels() => MainScene.DailyBoards.SelectMany(b => DailyLevels(b.type))
            .Select(l => l.LevelBoard + ":" + string.Join(" ", l.LevelPieces.Select(p => p.pieceType + "@" + p.boardHoleID))).ToList();

        /// <summary>The loaded board's holes as the game holds them: R, B or '.'.</summary>
        private static string Holes() => string.Concat(GameManager.Instance.loadedLevelBoard.boardHoles
            .Select(h => h.currentPEGPiece == null ? '.' : h.currentPEGPiece.pieceType.ToString()[0]));

        /// <summary>A daily level's pegs in the same form.</summary>
        private static string Pegs(CachedDailyLevel level) => string.Concat(Enumerable.Range(1, Boards.Of(level.LevelBoard).Count)
            .Select(h => level.LevelPieces.FirstOrDefault(p => p.boardHoleID == h)?.pieceType.ToString()[0] ?? '.'));

        private static int Count(string shown, string name) => Regex.Matches(shown, Regex.Escape(name) + @"\(Clone\)").Count;

        [Fact]
        public void TheDailyButtonOpensAtEightyLevelsClearedAndADailyLevelIsPlayedClearedAndLeft()
        {
            var first = new Session();
            // Saved once the day's levels are made (and saved by the manager).
            first.Run("wait 3");
            Build.Bool("TutorialCleared").LocalValue = true;
            Build.Int("LevelsCleared").LocalValue = 79;
            SakuraVariableManager.Instance.SaveAllValues();
            using Session session = first.Restart();
            string shown = session.Run("wait 2", "click Play Button", "wait 3", "show Daily Levels Button");
            Assert.Contains("Board Menu/Daily Levels Button (40, -12) [button, not interactable] color=#808080FF", shown);
            Assert.Contains("Daily Levels Text (40, -11) text=\"<sprite=0> 79/80\"", shown);
            Assert.Contains("not clickable", session.Run("click Daily Levels Button"));

            // The eightieth level cleared (the Triangle board's first) unlocks the daily levels.
            session.Run("click Board Triangle/Select", "wait 7", "click Level 1", "wait 5");
            session.Run(Levels.Generate(BoardType.Triangle, 0).solution.SelectMany(j => new[] { $"click Board Triangle/Hole {j.from}", $"click Board Triangle/Hole {j.to}", "wait 1.5" }).ToArray());
            shown = session.Run("wait 18", "click Back Button", "wait 3", "click Back Button", "wait 8", "show Daily Levels Button");
            Assert.True(Build.Bool("DailyLevelsUnlocked").LocalValue);
            Assert.Contains("Board Menu/Daily Levels Button (40, -12) [button] color=#FFFFFFFF", shown);
            Assert.Contains("Daily Levels Text (40, -11) text=\"" + CommonlyUsedStrings.DateTimeNow + "\"", shown);

            // The daily area: the countdown shows the time left to midnight.
            shown = session.Run("click Daily Levels Button", "wait 1", "show Main Camera", "show Daily Remaining Time Text");
            Assert.Contains("Main Camera (40, -30)", shown);
            Assert.True(GameManager.Instance.isDailyLevel);
            Match left = Regex.Match(shown, "text=\"(\\d\\d):(\\d\\d):(\\d\\d)\"");
            Assert.True(left.Success, shown);
            double seconds = int.Parse(left.Groups[1].Value) * 3600 + int.Parse(left.Groups[2].Value) * 60 + int.Parse(left.Groups[3].Value);
            Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds - seconds, -5, 5);

            // A daily level chosen, played and cleared; the next one follows.
            List<CachedDailyLevel> levels = DailyLevels(BoardType.Circle);
            session.Run("click Daily Board Circle/Select", "wait 7", "click Daily Board Circle/Level Selection/Level 1", "wait 5");
            Assert.Equal(Pegs(levels[0]), Holes());
            session.Run(Solve(BoardType.Circle, levels[0].LevelPieces).SelectMany(j => new[] { $"click Daily Board Circle/Hole {j.from}", $"click Daily Board Circle/Hole {j.to}", "wait 1.5" }).ToArray());
            session.Run("wait 18");
            Assert.Equal("O" + new string('X', 16), MainScene.DailyProgress(BoardType.Circle).LocalValue);
            Assert.Equal((1, 80), (Build.Int("DailyLevelsCleared").LocalValue, Build.Int("LevelsCleared").LocalValue));
            Assert.Equal(Pegs(levels[1]), Holes());

            session.Run("click Next Level", "wait 1");
            Assert.Equal(Pegs(levels[2]), Holes());
            session.Run("click Previous Level", "wait 1");
            Assert.Equal(Pegs(levels[1]), Holes());

            // Back to the daily area, then to the normal levels (and once more with Escape).
            shown = session.Run("click Back Button", "wait 3", "click Back Button", "wait 8", "show Main Camera", "show Daily Board Circle");
            Assert.Contains("Main Camera (40, -30)", shown);
            Assert.Equal((16, 1), (Count(shown, "Display Red Peg"), Count(shown, "Display Blue Peg")));
            Assert.Contains("Main Camera (40, 0)", session.Run("click Back To Normal Levels Button", "wait 1", "show Main Camera"));
            Assert.False(GameManager.Instance.isDailyLevel);
            Assert.Contains("Main Camera (40, -30)", session.Run("click Daily Levels Button", "wait 1", "show Main Camera"));
            Assert.Contains("Main Camera (40, 0)", session.Run("key Escape", "wait 1", "show Main Camera"));
            Assert.False(GameManager.Instance.isDailyLevel);
            Assert.DoesNotContain("Exception", session.Output);
        }

        [Fact]
        public void EveryDailyLevelComesFromTheDateAndPlaysBackToOneRedAndOneBlue()
        {
            List<string> Made()
            {
                using var session = new Session();
                session.Run("wait 3");
                return MainScene.DailyBoards.SelectMany(b => DailyLevels(b.type)).Select(l => l.ConvertCachedDailyLevelPieceListToString()).ToList();
            }
            List<string> made = Made();
            Assert.Equal(17 + 17 + 22 + 32, made.Count);
            Assert.Equal(made, Made());
            foreach (string text in made)
            {
                var level = new CachedDailyLevel(BoardType.Undefined, null);
                level.LoadLevelInformation(text);
                Assert.InRange(level.LevelPieces.Count, 8, Boards.Of(level.LevelBoard).Count);
                Assert.All(level.LevelPieces, p => Assert.InRange(p.boardHoleID, 1, Boards.Of(level.LevelBoard).Count));
                Assert.True(Solve(level.LevelBoard, level.LevelPieces) != null, "no clear of " + text);
            }
        }

        [Fact]
        public void ALowerChanceOfJumpingOverAnEmptyHoleMakesLevelsOfFewerPegs()
        {
            using var session = new Session();
            session.Run("wait 3");
            var settings = (DailyLevelManagerSO)typeof(DailyLevelManager).GetField("_settings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DailyLevelManager.Instance);
            MethodInfo generate = typeof(DailyLevelManager).GetMethod("GenerateDailyLevel", BindingFlags.Instance | BindingFlags.NonPublic);
            int PegsMade(int chance)
            {
                settings.chanceOfGoingForEmptySpace = new RangedInt(chance, chance);
                return Enumerable.Range(0, Boards.Of(BoardType.Circle).Count)
                    .Sum(i => ((CachedDailyLevel)generate.Invoke(DailyLevelManager.Instance, new object[] { BoardType.Circle, i, 0 })).LevelPieces.Count);
            }
            Assert.True(PegsMade(5) < PegsMade(100));
        }

        [Fact]
        public void ASameDayStartReadsTheSavedLevelsBackAndAnOlderDayMakesThemAgain()
        {
            var first = new Session();
            first.Run("wait 3");
            List<string> made = AllDailyLevels();
            Assert.Equal(CommonlyUsedStrings.DateTimeNow, MainScene.LastDayPlayed().LocalValue);
            Assert.Equal(string.Join(",", DailyLevels(BoardType.Cross).Select(l => l.ConvertCachedDailyLevelPieceListToString())), MainScene.DailyLevelCache(BoardType.Cross).LocalValue);
            // The same day: the progress and the cache as saved, its first level changed.
            SakuraString cache = MainScene.DailyLevelCache(BoardType.Circle);
            cache.LocalValue = "Circle.R1.B2.R3.B4.R5.B6.R7.B8" + cache.LocalValue.Substring(cache.LocalValue.IndexOf(','));
            MainScene.DailyProgress(BoardType.Circle).LocalValue = "O" + new string('X', 16);
            SakuraVariableManager.Instance.SaveAllValues();

            Session session = first.Restart();
            session.Run("wait 3");
            Assert.Equal("O" + new string('X', 16), MainScene.DailyProgress(BoardType.Circle).LocalValue);
            List<string> read = AllDailyLevels();
            Assert.Equal("Circle:Red@1 Blue@2 Red@3 Blue@4 Red@5 Blue@6 Red@7 Blue@8", read[0]);
            Assert.Equal(made.Skip(1), read.Skip(1));

            // An older day in the save: the progress starts again and the levels are made again.
            MainScene.LastDayPlayed().LocalValue = "01-01-2000";
            SakuraVariableManager.Instance.SaveAllValues();
            using (session = session.Restart())
            {
                session.Run("wait 3");
                Assert.Equal(new string('X', 17), MainScene.DailyProgress(BoardType.Circle).LocalValue);
                Assert.Equal(made, AllDailyLevels());
                Assert.Equal(CommonlyUsedStrings.DateTimeNow, MainScene.LastDayPlayed().LocalValue);
                Assert.DoesNotContain("Circle.R1.B2.R3.B4.R5.B6.R7.B8,", MainScene.DailyLevelCache(BoardType.Circle).LocalValue);
            }
        }
    }
}
