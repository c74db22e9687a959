using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The Demo scene: the Main scene's framework and play part with DemoGameManager in place of
    /// GameManager. It holds the demo's level sequence, progress and level index on the manager,
    /// the board menu's manager (told of every first clear) and the cleared scene shown at the end.
    /// </summary>
    public static partial class MainScene
    {
        /// <summary>The demo's levels: two on the Triangle board, then one on the Square board.</summary>
        public static readonly (Board.BoardType board, int index)[] DemoLevels =
            { (Board.BoardType.Triangle, 0), (Board.BoardType.Triangle, 1), (Board.BoardType.Square, 0) };

        public static void BuildDemo()
        {
            GameObject camera = BuildCamera();
            BuildFramework();
            DemoGameManager manager = BuildPlay<DemoGameManager>(camera);
            BuildDemoBoardMenu();

            GameObject cleared = Host.Build.Object("Demo Cleared Scene", active: false);
            Host.Build.Add<Canvas>(cleared);
            // The demo loads its levels itself from the first, so its level index starts at 0.
            Host.Build.Set(manager, ("demoClearedScene", cleared), ("_loadedLevelIndex", RuntimeInt("DemoLoadedLevelIndex")),
                ("loadedLevelSequence", Levels.Collection("Demo Levels", DemoLevels.Select(l => Levels.Level(l.board, Levels.Generate(l.board, l.index).pegs)))),
                ("loadedBoardProgress", Host.Build.String("DemoClearedLevels", new string('X', DemoLevels.Length))));
            Host.Build.Finish();
        }

        /// <summary>
        /// The board menu's manager with its reusable elements and no boards: a level's first
        /// clear tells it to update the boards' progress.
        /// </summary>
        private static void BuildDemoBoardMenu()
        {
            GameObject menu = Host.Build.Object("Board Menu");
            T Element<T>(string name) where T : Component
            {
                GameObject item = Host.Build.Object(name, menu.transform);
                Host.Build.Add<Button>(item);
                return Host.Build.Add<T>(item);
            }
            Host.Build.Add<MenuBoardSelection>(menu,
                ("settings", Host.Build.Asset<MenuBoardSelectionSO>("Board Menu Settings")), ("_selectedLevelIndex", RuntimeInt("SelectedLevelIndex")),
                ("_reusuableCancelSelectionCanvas", Host.Build.Add<Canvas>(Host.Build.Object("Cancel Selection Canvas", menu.transform))),
                ("_reusuableMoveToSettingsButton", Element<ButtonMoveToSettings>("Settings Button")),
                ("_backToBoardSelection", Element<ButtonBackToBoardSelectionMenu>("Back Button")),
                ("_levelsClearedLegend", Element<ImageLevelSelectLegend>("Levels Cleared Legend")));
        }
    }
}
