using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sakura.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Persistence = Sakura.Core.BaseSakuraVariableSO.EVariablePersistenceType;

namespace Host
{
    /// <summary>
    /// The daily levels of the Main scene: the DailyLevelManager with the four daily boards (their
    /// progress and cached levels, kept with the player's values as the manager's save writes
    /// them) in the daily area below the board menu, the daily button on the board menu with its
    /// lock text, the unlock quest on the levels cleared, the way back and the countdown.
    /// </summary>
    public static partial class MainScene
    {
        #region Data

        /// <summary>The daily boards in DailyLevelManager's order, each with its place in the daily area.</summary>
        public static readonly (Board.BoardType type, Vector3 position)[] DailyBoards =
        {
            (Board.BoardType.Circle, new Vector3(-8f, 6f, 0f)), (Board.BoardType.DoubleDiamond, new Vector3(8f, 6f, 0f)),
            (Board.BoardType.Hexagon, new Vector3(-8f, -6f, 0f)), (Board.BoardType.Cross, new Vector3(8f, -6f, 0f)),
        };

        /// <summary>Where the camera looks at the daily area (at the board menu's size).</summary>
        public static readonly Vector3 DailyAreaPosition = new Vector3(40f, -30f, 0f);

        /// <summary>Levels cleared for the daily levels' unlock (DailyLevelsText counts to it).</summary>
        public const int RequiredLevelsForDailyLevels = 80;

        /// <summary>A daily value kept with the player's values (DailyLevelManager saves those).</summary>
        public static SakuraString DailyString(string id, string value = "") => Host.Build.Variable<SakuraString, SakuraStringSO, string>(id, value, Persistence.UntilApplyPersistent, true);

        /// <summary>A daily board's progress today: one 'X' or 'O' per level.</summary>
        public static SakuraString DailyProgress(Board.BoardType type) => DailyString("Daily" + type + "BoardProgress", new string('X', Boards.Of(type).Count));

        /// <summary>A daily board's cached levels: "Circle.R5.B12,..." (one level per hole).</summary>
        public static SakuraString DailyLevelCache(Board.BoardType type) => DailyString("Daily" + type + "Levels");

        /// <summary>The date ("dd-MM-yyyy") the daily levels were last made for.</summary>
        public static SakuraString LastDayPlayed() => DailyString("LastDayPlayed");

        public static SakuraBool DailyLevelsUnlocked() => Host.Build.Bool("DailyLevelsUnlocked");

        #endregion

        /// <summary>
        /// The daily area with its boards (menu boards with their level buttons, told to the menu
        /// so that their display pegs, level numbers and levels work as the menu's), the manager,
        /// the countdown and the back button; the daily button on the board menu; the quest.
        /// </summary>
        private static void BuildDailyLevels()
        {
            MenuBoardSelection selection = EngineLoop.RootObjects().Select(o => o.GetComponent<MenuBoardSelection>()).First(m => m != null);
            object Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
            GameObject area = Host.Build.Object("Daily Levels Area", null, DailyAreaPosition);
            Host.Build.Set(Field(selection, "_backToBoardSelection"), ("_dailyLevelsTransform", area.transform));
            SakuraBool unlocked = DailyLevelsUnlocked();
            // The daily boards are always shown (none has a locked image); they can be chosen once the daily levels are unlocked.
            SakuraBool shown = Host.Build.Variable<SakuraBool, SakuraBoolSO, bool>("DailyBoardsShown", true, Persistence.NonStorable);

            var settings = Host.Build.Asset<ButtonSelectBoardSettingsSO>("Daily Board Select Settings", ("boardMoveTime", 1f));
            var boards = DailyBoards.Select(b => (b.type, b.position, progress: DailyProgress(b.type)))
                .Select(b => (b.type, b.progress, board: MenuBoard(area.transform, b.type, b.position, b.progress))).ToList();
            var daily = new List<DailyLevelManager.DailyLevelBoardInformation>();
            foreach ((Board.BoardType type, SakuraString progress, Board board) in boards)
            {
                board.gameObject.name = "Daily Board " + type;
                ((List<BoardInformation>)Field(selection, "_boardInformation")).Add(new BoardInformation { board = board, boardLevelClearProgress = progress, preRequisiteToBeEnabled = shown });
                daily.Add(new DailyLevelManager.DailyLevelBoardInformation { dailyLevelBoard = board, dailyLevelBoardProgress = progress,
                    dailyLevels = DailyLevelCache(type), cachedDailyLevels = new List<CachedDailyLevel>() });

                GameObject select = Host.Build.Object("Select", board.transform);
                var away = boards.Where(other => other.board != board).Select(other =>
                {
                    Vector3 offset = other.board.transform.localPosition - board.transform.localPosition;
                    return new BoardSelectionScreenBoardMovement(other.board.gameObject, Vector3.zero)
                        { newBoardPosition = Host.Build.Object(other.type + " Away", select.transform, offset + offset.normalized * 40f).transform };
                }).ToList();
                Canvas parentCanvas = Host.Build.Add<Canvas>(select);
                // No level collection: the daily levels come from DailyLevelManager.
                Host.Build.Add<Button>(select).onClick.AddPersistentListener(Host.Build.Add<ButtonSelectBoard>(select,
                    ("_settings", settings), ("_targetBoardPosition", board.transform), ("_levelBoard", board), ("_parentCanvas", parentCanvas),
                    ("_levelBoardButtons", board.levelButtonsCanvas), ("_levelSelectionBoardButtons", board.levelSelectionButtonsCanvas),
                    ("_loadedBoardProgress", progress), ("_isBoardUnlocked", unlocked), ("_boardsToMove", away)), nameof(ButtonSelectBoard.SelectThisBoard));
            }
            Host.Build.Add<DailyLevelManager>(Host.Build.Object("Daily Level Manager"), ("_settings", Host.Build.Asset<DailyLevelManagerSO>("Daily Level Manager Settings")),
                ("_lastDayPlayed", LastDayPlayed()), ("_dailyCircleBoard", daily[0]), ("_dailyDDiamondBoard", daily[1]), ("_dailyHexagonBoard", daily[2]), ("_dailyCrossBoard", daily[3]));

            GameObject countdown = Host.Build.Object("Daily Remaining Time Text", area.transform, new Vector3(0f, 11f, 0f));
            Host.Build.Add<TextMeshProUGUI>(countdown);
            DailyRemainingTimeText remaining = Host.Build.Add<DailyRemainingTimeText>(countdown);

            GameObject back = Host.Build.Object("Back To Normal Levels Button", area.transform, new Vector3(-17f, 11f, 0f));
            Button backButton = Host.Build.Add<Button>(back);
            MoveMainCameraButton toMenu = CameraButton(back, _boardSelectionArea, BoardSelectionOrthographicSize);
            ButtonBackToNormalLevels backToNormal = Host.Build.Add<ButtonBackToNormalLevels>(back, ("_remainingTimeOfTheDay", remaining));
            backButton.onClick.AddPersistentListener(toMenu, nameof(MoveMainCameraButton.MoveCameraAndChangeObjects));
            backButton.onClick.AddPersistentListener(backToNormal, nameof(ButtonBackToNormalLevels.GoBackToNormalLevels));
            backButton.onClick.AddPersistentListener(EngineLoop.RootObjects().Select(o => o.GetComponent<MobileBackButton>()).First(m => m != null),
                nameof(MobileBackButton.RemoveLastBackButtonFunctionality));

            // The daily button below the board menu's bottom row, its lock text above it.
            GameObject go = Host.Build.Object("Daily Levels Button", selection.transform, new Vector3(0f, -12f, 0f));
            Button goButton = Host.Build.Add<Button>(go);
            MoveMainCameraButton toDaily = CameraButton(go, area.transform, BoardSelectionOrthographicSize);
            GameObject text = Host.Build.Object("Daily Levels Text", go.transform, new Vector3(0f, 1f, 0f));
            Host.Build.Add<TextMeshProUGUI>(text);
            ButtonGoToDailyLevels toDailyLevels = Host.Build.Add<ButtonGoToDailyLevels>(go,
                ("_settings", Host.Build.Asset<ButtonGoToDailyLevelsSO>("Daily Button Settings", ("enabledUIColor", Color.white), ("disabledUIColor", new Color(0.5f, 0.5f, 0.5f, 1f)))),
                ("_dailyLevelsUnlocked", unlocked), ("_remainingTimeOfTheDay", remaining), ("_dailyImage", Host.Build.Add<Image>(go)),
                ("_dailyImageArrow", Host.Build.Add<Image>(Host.Build.Object("Daily Arrow", go.transform, new Vector3(1f, 0f, 0f)))),
                ("_dailyLevelsText", Host.Build.Add<DailyLevelsText>(text, ("_dailyLevelsButton", goButton), ("_dailyLevelsUnlocked", unlocked), ("_totalLevelsCleared", Host.Build.Int("LevelsCleared")))),
                ("_backToNormalLevelsMoveCamera", toMenu), ("_buttonBackToNormalLevels", backToNormal));
            goButton.onClick.AddPersistentListener(toDaily, nameof(MoveMainCameraButton.MoveCameraAndChangeObjects));
            goButton.onClick.AddPersistentListener(toDailyLevels, nameof(ButtonGoToDailyLevels.PrepareDailyLevelsMenu));
            goButton.onClick.AddPersistentListener(toDailyLevels, nameof(ButtonGoToDailyLevels.BackButtonAddGoBackToNormalLevels));

            AddQuest("DailyLevelsUnlock", new[] { Conditions(AtLeast(Host.Build.Int("LevelsCleared"), RequiredLevelsForDailyLevels)) }, SetFlag(unlocked));
        }
    }
}
