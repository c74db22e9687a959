/*
 * Plays the three-level tutorial on the seven-hole Board Line with Session taps and checks the
 * board, the discard pile, the undo and redo counters, the saved progress and the object pools.
 * Holes reads GameManager's loaded board as R, B or '.' for each hole, Jump taps a peg and then
 * its target hole, and Count counts clones in the text that "show" returns. Tests begin with
 * FirstLevel, and after a clearing jump they wait NextLevel for the next board to load.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tutorial in the Main scene, played with taps: select, hints, jumps, discard and push,
    /// cancel (J13), undo, redo and reset (J14), level cleared (J15), the tutorial to the title
    /// (J9) and the pools the pegs and outlines come from (J6).
    /// </summary>
    public class PlayTests
    {
        /// <summary>Seconds from the start until the first level can be played, and from a clearing jump to the next level.</summary>
        private const string FirstLevel = "wait 10", NextLevel = "wait 18";

        /// <summary>The tutorial board's holes 1..7 as the game holds them: R, B or '.'.</summary>
        private static string Holes() => string.Concat(GameManager.Instance.loadedLevelBoard.boardHoles
            .Select(h => h.currentPEGPiece == null ? '.' : h.currentPEGPiece.pieceType.ToString()[0]));

        private static string[] Jump(int from, int to) => new[] { "click Board Line/Hole " + from, "click Board Line/Hole " + to };

        private static int Count(string shown, string name) => Regex.Matches(shown, Regex.Escape(name) + @"\(Clone\)").Count;

        [Fact]
        public void APegIsSelectedHintedJumpedAndCancelled()
        {
            using var session = new Session();
            session.Run(FirstLevel);
            Assert.Equal("..RR...", Holes());
            // Selecting the peg in hole 3, at x −1, shows a red outline at (1, −20), where hole 5
            // lies two holes on; Cancel takes every outline away.
            Assert.Contains("Red Outline(Clone) (1, -20)", session.Run("click Board Line/Hole 3", "show Red Outline Pool"));
            Assert.DoesNotContain("Outline(Clone)", session.Run("click Cancel", "show Object Pools"));
            // A tap on an empty hole with nothing selected changes nothing.
            session.Run("click Board Line/Hole 5", "wait 1");
            Assert.Equal("..RR...", Holes());
            // With hints off, a selection shows no outline, and tapping the same hole again drops
            // the selection.
            Host.MainScene.SettingBool("ShowHints", true).LocalValue = false;
            Assert.DoesNotContain("Outline(Clone)", session.Run("click Board Line/Hole 3", "show Object Pools", "click Board Line/Hole 3"));

            // Red 3 over red 4 lands on 5 and takes the jumped peg: one peg is left and one piece
            // is on the discard pile.
            session.Run(Jump(3, 5));
            session.Run("wait 2");
            Assert.Equal("....R..", Holes());
            Assert.Single(DiscardPileManager.Instance.discardedPieces);

            session.Run(NextLevel);
            Assert.Equal("..BR...", Holes());
            // Blue over red leaves the red peg on the board, as "...RB.." shows, and nothing is
            // discarded.
            session.Run(Jump(3, 5));
            session.Run("wait 2");
            Assert.Equal("...RB..", Holes());
            Assert.Empty(DiscardPileManager.Instance.discardedPieces);
        }

        [Fact]
        public void UndoRedoAndResetRestoreTheBoardThePileAndTheCounters()
        {
            using var session = new Session();
            session.Run(FirstLevel);
            // One jump each clears levels one and two, leaving the third, where undo, reset and
            // redo are all off at the start.
            session.Run(Jump(3, 5).Append(NextLevel).Concat(Jump(3, 5)).Append(NextLevel).ToArray());
            Assert.Equal("..RRBB.", Holes());
            string shown = session.Run("show Undo Redo Canvas");
            Assert.Equal(3, Regex.Matches(shown, "not interactable").Count);

            // Red 4 over red 3 lands on 2, and a red peg clone is listed at (0, −16.15).
            session.Run(Jump(4, 2));
            shown = session.Run("wait 3", "show Undo Redo Canvas", "show Red Peg Pool");
            Assert.Equal(".R..BB.", Holes());
            Assert.Contains("Undo (-1.2, -21.3) [button]", shown);
            Assert.Contains("Reset (0, -21.3) [button]", shown);
            Assert.Contains("Redo (1.2, -21.3) [button, not interactable]", shown);
            Assert.Contains("Red Peg(Clone) (0, -16.15)", shown);

            // Undo brings the taken peg back to hole 3 at (−1, −20), empties the pile and moves
            // the count from undo to redo.
            shown = session.Run("click Undo", "wait 3", "show Undo Redo Canvas", "show Red Peg Pool");
            Assert.Equal("..RRBB.", Holes());
            Assert.Empty(DiscardPileManager.Instance.discardedPieces);
            Assert.Contains("Red Peg(Clone) (-1, -20)", shown);
            Assert.Contains("Undo (-1.2, -21.3) [button, not interactable]", shown);
            Assert.Contains("Redo (1.2, -21.3) [button]", shown);
            Assert.Equal((0, 1), (Host.MainScene.RuntimeInt("UndoMovementsCount").LocalValue, Host.MainScene.RuntimeInt("RedoMovementsCount").LocalValue));

            session.Run("click Redo", "wait 3");
            Assert.Equal(".R..BB.", Holes());
            Assert.Single(DiscardPileManager.Instance.discardedPieces);

            // Reset after the redo puts back the level's start, not just one step: the pile is
            // empty and all three buttons are off again.
            shown = session.Run("click Reset", "wait 3", "show Undo Redo Canvas", "show Red Peg Pool");
            Assert.Equal("..RRBB.", Holes());
            Assert.Empty(DiscardPileManager.Instance.discardedPieces);
            Assert.Contains("Red Peg(Clone) (-1, -20)", shown);
            Assert.Equal(3, Regex.Matches(shown, "not interactable").Count);

            // Back in place, the pegs count down to their idle animation again.
            session.Run("wait 16");
            Assert.All(GameManager.Instance.loadedLevelBoard.boardHoles.Where(h => h.currentPEGPiece != null),
                h => Assert.True(h.currentPEGPiece.GetComponent<UnityEngine.Animator>().GetBool(PEGPieceManager.Instance.settings.idleParameterName)));
        }

        [Fact]
        public void AClearedLevelAnimatesCountsSavesAndLoadsTheNext()
        {
            var session = new Session();
            session.Run(FirstLevel);
            session.Run(Jump(3, 5));
            string animation = session.Run("wait 4", "show Object Pools");
            // Four seconds after the clearing jump, at least three blue peg clones are out.
            Assert.True(Count(animation, "Blue Peg") >= 3, animation);
            // Tutorial progress has one letter per level, and moved pegs are counted;
            // LevelsCleared stays 0, so tutorial levels don't count toward it.
            Assert.Equal("OXX", GameManager.Instance.loadedBoardProgress.LocalValue);
            Assert.Equal(1, Host.Build.Int("PEGPiecesMoved").LocalValue);
            Assert.Equal(0, Host.Build.Int("LevelsCleared").LocalValue);

            session.Run(NextLevel);
            Assert.Equal("..BR...", Holes());

            using (session = session.Restart())
            {
                // After the restart the tutorial opens on its first level again, while the
                // progress and the moved-peg count are loaded.
                session.Run(FirstLevel);
                Assert.Equal("..RR...", Holes());
                Assert.Equal("OXX", Host.Build.String("TutorialClearedLevels").LocalValue);
                Assert.Equal(1, Host.Build.Int("PEGPiecesMoved").LocalValue);
            }
        }

        [Fact]
        public void TheClearedTutorialPansToTheTitleAndLaterStartsOpenOnIt()
        {
            var session = new Session();
            Assert.DoesNotContain("Title Screen", session.Run(FirstLevel, "show"));
            // The jumps clear all three tutorial levels: one jump each for the first two, then 4→2
            // and 6→4 for the third.
            session.Run(Jump(3, 5).Append(NextLevel).Concat(Jump(3, 5)).Append(NextLevel).Concat(Jump(4, 2)).Append("wait 2").Concat(Jump(6, 4)).ToArray());
            string shown = session.Run(NextLevel, "show");
            Assert.True(Host.Build.Bool("TutorialCleared").LocalValue);
            // Clearing the tutorial sets TutorialCleared and pans to the title at (0, 0) with the
            // tutorial board gone; after the restart the game opens there directly.
            Assert.Contains("Main Camera (0, 0)", shown);
            Assert.Contains("Title Screen (0, 0)", shown);
            Assert.DoesNotContain("Board Line", shown);

            using (session = session.Restart())
            {
                shown = session.Run("wait 2", "show");
                Assert.Contains("Main Camera (0, 0)", shown);
                Assert.Contains("Title Screen (0, 0)", shown);
                Assert.DoesNotContain("Board Line", shown);
            }
        }

        [Fact]
        public void PegsAndOutlinesComeFromAndGoBackToTheirPools()
        {
            using var session = new Session();
            session.Run(FirstLevel);
            ObjectPool red = ObjectPools.Instance.redPEGPieceObjectPool;
            // The pool's count is taken once the first level is set, to compare after the pegs
            // have gone back.
            int pooled = red.pooledObjects.Count;
            Assert.Equal(2, Count(session.Run("show Red Peg Pool"), "Red Peg"));
            Assert.Equal(1, Count(session.Run("click Board Line/Hole 3", "show Red Outline Pool"), "Red Outline"));
            Assert.Equal(0, Count(session.Run("click Board Line/Hole 3", "show Red Outline Pool"), "Red Outline"));

            session.Run(Jump(3, 5));
            session.Run(NextLevel);
            string shown = session.Run("show Object Pools");
            // On level two, one red and one blue peg are out; the red pool's count is back where
            // it was, and each pooled peg is parented to the pool again.
            Assert.Equal((1, 1), (Count(shown, "Red Peg"), Count(shown, "Blue Peg")));
            Assert.Equal(pooled, red.pooledObjects.Count);
            Assert.All(red.pooledObjects, peg => Assert.Same(red.transform, peg.transform.parent));
        }
    }
}
