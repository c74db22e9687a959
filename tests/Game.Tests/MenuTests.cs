/*
 * Plays the game from the title through the board menu, a board's level view and its levels,
 * checking both the text that "show" returns and GameManager's state. Each test begins with
 * OnTitle, which saves a cleared tutorial and optional Triangle progress and then restarts so that
 * the game opens on the title; OnTriangle goes on from there to the Triangle level view. Pegs and
 * Solve build the expected boards and tap sequences from Levels.Generate, and Holes reads the
 * loaded board in the same R/B/'.' form, so the two strings compare directly. Progress strings
 * hold one letter per level: 'O' for cleared, 'X' for not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Host;
using Sakura.Core;
using Xunit;
using BoardType = Board.BoardType;

namespace Game.Tests
{
    /// <summary>
    /// The title (J10), the board menu with its pegs and locks (J11) and the parallax behind it
    /// (J8), choosing a board (J12), choosing, playing and clearing its levels (J13), the
    /// next/previous level buttons (J16) and the way back (J17), played from a start on the title.
    /// </summary>
    public class MenuTests
    {
        /// <summary>From the title, the seconds until the camera is on the board menu and the pegs on it.</summary>
        private const string ToMenu = "wait 3", LevelIn = "wait 5", NextLevel = "wait 18";

        /// <summary>A start on the title: the tutorial counted as cleared, with the given Triangle progress saved.</summary>
        private static Session OnTitle(string triangleProgress = null)
        {
            // The values are set and saved on a first session and take effect only after Restart
            // loads them; with the tutorial counted as cleared, the new start opens on the title.
            var session = new Session();
            Build.Bool("TutorialCleared").LocalValue = true;
            // With null, the Triangle progress stays as the first session has it.
            if (triangleProgress != null) { MainScene.BoardProgress(BoardType.Triangle).LocalValue = triangleProgress; }
            SakuraVariableManager.Instance.SaveAllValues();
            return session.Restart();
        }

        /// <summary>The Triangle board chosen from the menu (its level view, the back button in place).</summary>
        private static Session OnTriangle(string triangleProgress = null)
        {
            Session session = OnTitle(triangleProgress);
            // 2 s on the title, 3 s of pan to the menu, then 7 s for the level view to open after
            // Select.
            session.Run("wait 2", "click Play Button", ToMenu, "click Board Triangle/Select", "wait 7");
            return session;
        }

        /// <summary>The loaded board's holes as the game holds them: R, B or '.'.</summary>
        private static string Holes() => string.Concat(GameManager.Instance.loadedLevelBoard.boardHoles
            .Select(h => h.currentPEGPiece == null ? '.' : h.currentPEGPiece.pieceType.ToString()[0]));

        /// <summary>A level's pegs in the same form.</summary>
        private static string Pegs(BoardType board, int index)
        {
            var pegs = Levels.Generate(board, index).pegs;
            // Holes are numbered from 1 to the board's hole count; an empty hole gives '.', and
            // any other gives the first letter of its peg's type, so the 15-hole Triangle gives 15
            // characters.
            return string.Concat(Enumerable.Range(1, Boards.Of(board).Count).Select(h => pegs.Any(p => p.hole == h) ? pegs.First(p => p.hole == h).type.ToString()[0] : '.'));
        }

        /// <summary>The taps that clear the level, with a pause after each jump.</summary>
        private static string[] Solve(BoardType board, int index) => Levels.Generate(board, index).solution
            .SelectMany(j => new[] { $"click Board {board}/Hole {j.from}", $"click Board {board}/Hole {j.to}", "wait 1.5" }).ToArray();

        /// <summary>
        /// Counts names followed by "(Clone)"; a bare name also matches inside longer paths, so
        /// "Display Red Peg" counts the display pegs of every board while "Board Triangle/Display
        /// Red Peg" counts only Triangle's.
        /// </summary>
        private static int Count(string shown, string name) => Regex.Matches(shown, Regex.Escape(name) + @"\(Clone\)").Count;

        /// <summary>What GameManager runs when the loaded sequence has no next level.</summary>
        private static Queue<Action> LastLevelActions() => (Queue<Action>)typeof(GameManager)
            .GetField("_actionWhenLastLevelCleared", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.Instance);

        [Fact]
        public void TheTitleDropsItsLettersTapsPlayThemAndTapsSpawnRipples()
        {
            using Session session = OnTitle();
            session.Run("wait 2");
            // The title's PlayMaker FSM flags the letter animation: it is running at 2 s and has
            // ended by 5 s, when the letters sit as buttons.
            HutongGames.PlayMaker.FsmBool running = MainScene.TitleScreen.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmBool("O - Animation Is Running");
            Assert.True(running.Value);
            string shown = session.Run("wait 3", "show Title Screen");
            Assert.False(running.Value);
            Assert.Contains("Title Letter P (-2, 2.5) animation=Land [button]", shown);
            Assert.Contains("Title Letter G (2, 2.5) animation=Land [button]", shown);

            // A tap on E plays its Tap animation, plays clickDown on Game Managers and puts a
            // ripple at the letter's position.
            shown = session.Run("click Title Letter E", "show Title Letter E", "show Game Managers", "show Yellow Ripple Pool");
            Assert.Contains("Title Letter E (0, 2.5) animation=Tap", shown);
            Assert.Contains("playing=clickDown", shown);
            Assert.Contains("Yellow Ripple(Clone) (0, 2.5)", shown);
            // Three ripple clones are listed after "touch 2", and none 2 s later.
            Assert.Equal(3, Count(session.Run("touch 2", "show Yellow Ripple Pool"), "Yellow Ripple"));
            Assert.Equal(0, Count(session.Run("wait 2", "show Yellow Ripple Pool"), "Yellow Ripple"));
        }

        [Fact]
        public void PlayPansToTheMenuWithPegsColouredByProgressAndTheLockWithItsCount()
        {
            using Session session = OnTitle("O" + new string('X', 14));
            // By 4 s the title animation is over, so Play is clickable.
            Assert.DoesNotContain("not clickable", session.Run("wait 4", "click Play Button"));
            string shown = session.Run(ToMenu, "show");
            Assert.Contains("Main Camera (40, 0)", shown);
            // Progress "O" followed by 14 'X' gives one blue and fourteen red display pegs on
            // Triangle, and Star's lock reads 1/3.
            Assert.Equal((14, 1), (Count(shown, "Board Triangle/Display Red Peg"), Count(shown, "Board Triangle/Display Blue Peg")));
            Assert.Contains("Board Triangle/Display Blue Peg(Clone) (25, 7.73)", shown);
            Assert.DoesNotContain("Board Star", shown);
            Assert.Contains("Locked Star(Clone) (35, 6) color=#FFFFFF80", shown);
            Assert.Contains("Locked Star(Clone)/Board Lock(Clone)/Progress (36, 1.6) text=\"1/3\" color=#FFFFFFFF", shown);
            Assert.Contains("Board Triangle/Select (25, 6) canvas=on [button]", shown);
            // Only the next locked board, Star, shows a count: Square's lock has none, and Star's
            // Select can't be tapped.
            Assert.DoesNotContain("Locked Square(Clone)/Board Lock(Clone)/Progress", shown);
            Assert.Contains("not clickable", session.Run("click Board Star/Select"));
        }

        [Fact]
        public void TheBackgroundFollowsTheCameraFromTheTitleToTheMenuAtItsOwnPace()
        {
            using Session session = OnTitle();
            string shown = session.Run("wait 4", "show Parallax Manager");
            Assert.Contains("Background Far (0, 0)", shown);
            Assert.Contains("Background Near (0, 0)", shown);
            shown = session.Run("click Play Button", "wait 0.25", "show Parallax Manager");
            // Only the x coordinate is read, with the invariant culture so that the '.' in the
            // output parses on any locale; a missing match gives an empty string, and float.Parse
            // throws.
            float far = float.Parse(Regex.Match(shown, @"Background Far \(([\d.]+),").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            float near = float.Parse(Regex.Match(shown, @"Background Near \(([\d.]+),").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            // A quarter second into the pan, the far layer is already further along than the near
            // one.
            Assert.True(far > near && near > 0f, shown);
            shown = session.Run("wait 6", "show Parallax Manager");
            // With the camera at x 40 when the pan ends, far stops at 36 and near at 24, that is
            // 0.9 and 0.6 of its travel.
            Assert.Contains("Background Far (36, 0)", shown);
            Assert.Contains("Background Near (24, 0)", shown);
        }

        [Fact]
        public void ChoosingABoardMovesTheOthersAwayAndShowsItsLevelView()
        {
            using Session session = OnTitle("OX" + new string('X', 13));
            session.Run("wait 2", "click Play Button", ToMenu, "click Board Triangle/Select");
            string shown = session.Run("wait 1.5", "show");
            // 1.5 s after Select, the camera is centred on Triangle at (25, 6) and the Star lock
            // has moved out from x 35 to 75.
            Assert.Contains("Main Camera (25, 6)", shown);
            Assert.Contains("Locked Star(Clone) (75, 6)", shown);
            // Level 1 is cleared and level 2 is not, so their numbers differ in colour.
            Assert.Contains("Level Numbers/Number 1 (25, 7.73) text=\"1\" color=#3366FFFF", shown);
            Assert.Contains("Level Numbers/Number 2 (24.5, 6.87) text=\"2\" color=#FF4040FF", shown);
            Assert.Contains("Board Triangle/Level Selection (25, 6) canvas=on", shown);
            Assert.Contains("Board Triangle/Select (25, 6) canvas=off", shown);
            Assert.Contains("Board Menu/Cancel Selection Canvas (25, 6) canvas=on", shown);

            shown = session.Run("wait 6", "show Board Menu");
            Assert.Contains("Back Button (16.25, 10.75) [button]", shown);
            Assert.Contains("Settings Button (33.75, 10.75) [button]", shown);
            Assert.Contains("Levels Cleared Legend (33.75, 1.85)", shown);
        }

        [Fact]
        public void ALevelIsChosenPlayedClearedAndFollowedAndAfterTheLastTheLevelViewComesBack()
        {
            using Session session = OnTriangle();
            // The buttons count from 1 and Levels.Generate from 0, so Level 14 is index 13; while
            // a level is loaded, no display pegs are shown.
            string shown = session.Run("click Level 14", LevelIn, "show Board Triangle");
            Assert.Equal(Pegs(BoardType.Triangle, 13), Holes());
            Assert.Contains("Board Triangle/Undo Redo Canvas (25, 2.97) canvas=on", shown);
            Assert.Contains("Board Triangle/Level Selection (25, 6) canvas=off", shown);
            Assert.Equal(0, Count(shown, "Display Red Peg"));

            session.Run(Solve(BoardType.Triangle, 13));
            // NextLevel gives the clear and the load of index 14, the last of 15 levels, time to
            // end; the progress now marks index 13 with 'O'.
            session.Run(NextLevel);
            Assert.Equal(Pegs(BoardType.Triangle, 14), Holes());
            Assert.Equal(new string('X', 13) + "OX", MainScene.BoardProgress(BoardType.Triangle).LocalValue);

            session.Run(Solve(BoardType.Triangle, 14));
            shown = session.Run(NextLevel, "show Board Triangle");
            // After the last level, the board is emptied, both letters are saved as cleared,
            // LevelsCleared reads 2, and the level view returns with 13 red and 2 blue display
            // pegs.
            Assert.Equal(new string('.', 15), Holes());
            Assert.Equal(new string('X', 13) + "OO", MainScene.BoardProgress(BoardType.Triangle).LocalValue);
            Assert.Equal(2, Build.Int("LevelsCleared").LocalValue);
            Assert.Contains("Board Triangle/Level Selection (25, 6) canvas=on", shown);
            Assert.Contains("Board Triangle/Undo Redo Canvas (25, 2.97) canvas=off", shown);
            Assert.Equal((13, 2), (Count(shown, "Display Red Peg"), Count(shown, "Display Blue Peg")));
            Assert.Contains("Display Blue Peg(Clone) (27, 4.27)", shown);
        }

        [Fact]
        public void NextAndPreviousSwitchTheLevelAndTheSwitchedLevelIsJudgedByItsOwnColours()
        {
            using Session session = OnTriangle();
            string shown = session.Run("click Level 1", LevelIn, "show Level Switch Canvas");
            // On level 1, Previous is transparent and not interactable, so the tap is refused.
            Assert.Contains("Previous Level (21.5, 6) color=#FFFFFF00 [button, not interactable]", shown);
            Assert.Contains("Next Level (28.5, 6) color=#FFFFFFFF [button]", shown);
            Assert.Contains("not clickable", session.Run("click Previous Level"));

            // Each tap moves one level: two Nexts from index 0 give index 2, one Previous gives
            // index 1, and two more Nexts give index 3.
            session.Run("click Next Level", "wait 1", "click Next Level", "wait 1");
            Assert.Equal(Pegs(BoardType.Triangle, 2), Holes());
            Assert.Contains("Previous Level (21.5, 6) color=#FFFFFFFF [button]", session.Run("show Level Switch Canvas"));
            session.Run("click Previous Level", "wait 1");
            Assert.Equal(Pegs(BoardType.Triangle, 1), Holes());
            session.Run("click Next Level", "wait 1", "click Next Level", "wait 1");
            Assert.Equal(Pegs(BoardType.Triangle, 3), Holes());

            // Level 4 has red pegs only, level 3 both colours: one red peg left clears it.
            Assert.Contains('B', Pegs(BoardType.Triangle, 2));
            Assert.DoesNotContain('B', Holes());
            session.Run(Solve(BoardType.Triangle, 3));
            // Clearing the switched-to level marks its own letter, index 3, in the progress.
            Assert.Equal("XXXO" + new string('X', 11), MainScene.BoardProgress(BoardType.Triangle).LocalValue);
            session.Run(NextLevel);
            Assert.Equal(Pegs(BoardType.Triangle, 4), Holes());
        }

        [Fact]
        public void ARedoTappedWhileTheLastOneStillMovesFinishesItsJumpAtOnce()
        {
            // Level 5: red 11 takes red 12 landing on 13, then pushes blue 8 landing on 4.
            using Session session = OnTriangle();
            // After two jumps, two undos 3 s apart return the board to index 4's start.
            session.Run("click Level 5", LevelIn, "click Board Triangle/Hole 11", "click Board Triangle/Hole 13", "wait 2",
                "click Board Triangle/Hole 13", "click Board Triangle/Hole 4", "wait 3", "click Undo", "wait 3", "click Undo", "wait 3");
            Assert.Equal(Pegs(BoardType.Triangle, 4), Holes());

            // The second Redo comes 0.1 s after the first, while that jump still moves; both jumps
            // end at once, with one taken red peg on the discard pile.
            string shown = session.Run("click Redo", "wait 0.1", "click Redo", "wait 0.1", "show Red Peg Pool");
            Assert.Contains("Red Peg(Clone) (25, 9.85)", shown);
            Assert.Equal(".B.RB..B.......", Holes());
            Assert.Single(DiscardPileManager.Instance.discardedPieces);
        }

        [Fact]
        public void TheBackButtonAndEscapeStepBackFromALevelToTheLevelViewToTheMenu()
        {
            using Session session = OnTriangle();
            // Back from a level returns to the level view: the board is emptied, all 15 display
            // pegs return and the camera stays on Triangle.
            session.Run("click Level 1", LevelIn, "click Back Button");
            string shown = session.Run("wait 3", "show Board Triangle");
            Assert.Equal(new string('.', 15), Holes());
            Assert.Contains("Board Triangle/Level Selection (25, 6) canvas=on", shown);
            Assert.Equal(15, Count(shown, "Display Red Peg"));
            Assert.Contains("Main Camera (25, 6)", session.Run("show Main Camera"));

            // A second Back pans to the menu, where the Board Menu's back button is no longer
            // listed.
            session.Run("click Back Button", "wait 8");
            shown = session.Run("show");
            Assert.Contains("Main Camera (40, 0)", shown);
            Assert.Contains("Locked Star(Clone) (35, 6)", shown);
            Assert.Contains("Board Triangle/Select (25, 6) canvas=on [button]", shown);
            Assert.DoesNotContain("Board Menu/Back Button", shown);

            // Only the level just chosen waits to run its end of sequence; the left level's is gone.
            session.Run("click Board Triangle/Select", "wait 7", "click Level 2", LevelIn);
            // The queue is read by reflection from a private field, so if the field is renamed,
            // GetField returns null and the test throws.
            Assert.Single(LastLevelActions());
            // Escape takes the same two steps as the Back button: from the level to the level
            // view, then from the level view to the menu.
            session.Run("key Escape", "wait 3");
            Assert.Equal(new string('.', 15), Holes());
            Assert.Contains("Board Triangle/Level Selection (25, 6) canvas=on", session.Run("show Level Selection"));
            session.Run("key Escape", "wait 8");
            Assert.Contains("Main Camera (40, 0)", session.Run("show Main Camera"));

            // The on-screen steps left nothing behind for Escape to run again on the menu.
            Assert.DoesNotContain("Exception", session.Run("key Escape", "wait 2"));
            Assert.Contains("Board Triangle/Select (25, 6) canvas=on [button]", session.Run("show Board Triangle/Select"));
        }
    }
}
