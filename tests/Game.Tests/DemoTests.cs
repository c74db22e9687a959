using System.Linq;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Demo scene (J29), played with taps: after its first wait each cleared level is followed
    /// by the next of its sequence, and after the last the board goes and the cleared scene shows.
    /// </summary>
    public class DemoTests
    {
        /// <summary>The board's pegs as "R3 B5", in hole order.</summary>
        private static string Pegs() => string.Join(" ", GameManager.Instance.loadedLevelBoard.boardHoles
            .Where(h => h.currentPEGPiece != null).Select(h => h.currentPEGPiece.pieceType.ToString()[0] + h.id.ToString()));

        private static string Level(int index)
        {
            var (board, level) = MainScene.DemoLevels[index];
            return string.Join(" ", Levels.Generate(board, level).pegs.Select(p => p.type.ToString()[0] + p.hole.ToString()));
        }

        [Fact]
        public void TheDemoPlaysItsLevelsInTurnAndShowsTheClearedSceneAfterTheLast()
        {
            using var session = new Session(Scenes.Demo);
            Assert.DoesNotContain("Board Triangle", session.Run("wait 2.5", "show"));
            session.Run("wait 8");
            for (int i = 0; i < MainScene.DemoLevels.Length; i++)
            {
                var (board, level) = MainScene.DemoLevels[i];
                Assert.Equal(board, GameManager.Instance.loadedLevelBoard.boardType);
                Assert.Equal(Level(i), Pegs());
                foreach (var (from, to) in Levels.Generate(board, level).solution)
                {
                    session.Run("click Board " + board + "/Hole " + from, "click Board " + board + "/Hole " + to, "wait 2");
                }
                session.Run("wait 24");
            }
            string shown = session.Run("show");
            Assert.DoesNotContain("Board Square", shown);
            Assert.Contains("Demo Cleared Scene (0, 0) canvas=on", shown);
            Assert.Equal("OOO", Build.String("DemoClearedLevels").LocalValue);
            Assert.Equal(3, Build.Int("LevelsCleared").LocalValue);
        }
    }
}
