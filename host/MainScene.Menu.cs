using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Sakura.Core;
using Sakura.Core.Effects;
using Sakura.Core.Performance;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Persistence = Sakura.Core.BaseSakuraVariableSO.EVariablePersistenceType;
using PieceType = PEGPiece.PieceType;

namespace Host
{
    /// <summary>
    /// The title and the board menu of the Main scene: the title screen with its FSM, tappable
    /// letters and Play button, the ripples on taps and clicks, the board-selection area with a
    /// board for each type (its display pegs, level buttons, level numbers and unlock flag), the
    /// reusable back, settings, legend and next/previous buttons, the locks, the back-key stack
    /// and the parallax background that follows the camera between the areas.
    /// </summary>
    public static partial class MainScene
    {
        #region Data

        /// <summary>The title's letters, left to right.</summary>
        public static readonly string[] TitleLetters = { "P", "E", "G" };

        /// <summary>
        /// The menu's boards in unlock order with their place in the board-selection area: the
        /// first is unlocked from the start, each other needs levels of the one before it cleared.
        /// The Line board is the tutorial's, whose clears the game does not count.
        /// </summary>
        public static readonly (Board.BoardType type, Vector3 position)[] MenuBoards =
        {
            (Board.BoardType.Triangle, new Vector3(-15f, 6f, 0f)), (Board.BoardType.Star, new Vector3(-5f, 6f, 0f)),
            (Board.BoardType.Square, new Vector3(5f, 6f, 0f)), (Board.BoardType.DoubleDiamond, new Vector3(15f, 6f, 0f)),
            (Board.BoardType.Circle, new Vector3(-10f, -6f, 0f)), (Board.BoardType.Hexagon, new Vector3(0f, -6f, 0f)),
            (Board.BoardType.Cross, new Vector3(10f, -6f, 0f)),
        };

        /// <summary>Levels of the previous board to clear for the next board's unlock.</summary>
        public const int RequiredLevelsToUnlock = 3;

        /// <summary>Where the camera looks at the board menu, and its size there.</summary>
        public static readonly Vector3 BoardSelectionAreaPosition = new Vector3(40f, 0f, 0f);
        public const float BoardSelectionOrthographicSize = 13.75f;

        /// <summary>The saved progress of a board: one 'X' (not cleared) or 'O' (cleared) per level.</summary>
        public static SakuraString BoardProgress(Board.BoardType type) => Host.Build.String(type + "BoardProgress", new string('X', Boards.Of(type).Count));

        /// <summary>The saved unlock flag of a board (the first menu board starts unlocked).</summary>
        public static SakuraBool BoardUnlocked(Board.BoardType type) => Host.Build.Bool(type + "BoardUnlocked", type == MenuBoards[0].type);

        /// <summary>The loaded level's index, shared by GameManager, the menu and the level switches; -1 while none is.</summary>
        public static SakuraInt LoadedLevelIndex() => Host.Build.Variable<SakuraInt, SakuraIntSO, int>("LoadedLevelIndex", -1, Persistence.NonStorable);

        /// <summary>The title screen of the last build (its letters and Play button are children).</summary>
        public static GameObject TitleScreen { get; private set; }

        private static Transform _boardSelectionArea;

        #endregion

        #region Title

        /// <summary>
        /// The title screen: the "Title Animation" FSM whose "Start" drops the letters into place
        /// one after another (MoveTitleScreenLetter) with "O - Animation Is Running" raised until
        /// the last lands; the letters (a placeholder skeleton each, a tap plays its animation);
        /// the Play button that pans to the board-selection area; the ripples on every tap.
        /// </summary>
        private static GameObject BuildTitleScreen()
        {
            _boardSelectionArea = Host.Build.Object("Board Selection Area", null, BoardSelectionAreaPosition).transform;
            TitleScreen = Host.Build.Object("Title Screen");
            Fsm animation = Graph(TitleScreen, "Title Animation");
            var letters = new List<FsmStateAction>();
            for (int i = 0; i < TitleLetters.Length; i++)
            {
                var target = new Vector3(2f * (i - (TitleLetters.Length - 1) / 2f), 2.5f, 0f);
                GameObject letter = Host.Build.Object("Title Letter " + TitleLetters[i], TitleScreen.transform, target + new Vector3(0f, 10f, 0f));
                SkeletonAnimation skeleton = Host.Build.Add<SkeletonAnimation>(letter, ("skeletonDataAsset", Host.Build.Asset<SkeletonDataAsset>("Title Letter " + TitleLetters[i])));
                skeleton.skeletonDataAsset.skeletonData.AddAnimation("Land", 0.5f);
                skeleton.skeletonDataAsset.skeletonData.AddAnimation("Tap", 0.5f);
                TitleScreenPEGTitleLetterButton tap = Host.Build.Add<TitleScreenPEGTitleLetterButton>(letter, ("_animationToPlay", "Tap"));
                Host.Build.Add<Button>(letter).onClick.AddPersistentListener(tap, nameof(TitleScreenPEGTitleLetterButton.PlayAnimation));
                letters.Add(new MoveTitleScreenLetter { gameObject = new FsmOwnerDefault(letter), waitUntilDone = true, transitionDuration = 1f,
                    initialOffset = 0.4f * i, targetPosition = target, animationName = "Land", isTitleScreenLetter = true });
            }
            Run(animation, "Start", animation.Variables.AddBool("O - Animation Is Running"), letters.ToArray());

            GameObject play = Host.Build.Object("Play Button", TitleScreen.transform, new Vector3(0f, -2f, 0f));
            Button playButton = Host.Build.Add<Button>(play);
            MoveMainCameraButton toMenu = CameraButton(play, _boardSelectionArea, BoardSelectionOrthographicSize);
            playButton.onClick.AddPersistentListener(Host.Build.Add<ButtonPlayGame>(play, ("_moveMainCameraButton", toMenu)), nameof(ButtonPlayGame.PlayGame));

            GameObject ripple = EngineLoop.CreatePrefab("Yellow Ripple");
            Host.Build.Add<SpriteRenderer>(ripple);
            Host.Build.Add<TouchRippleAnimation>(ripple, ("initialColor", new Color(1f, 0.9f, 0.3f, 0.8f)), ("middleColor", new Color(1f, 0.9f, 0.3f, 0.4f)),
                ("targetColor", new Color(1f, 0.9f, 0.3f, 0f)), ("targetSize", new Vector3(2f, 2f, 1f)), ("timer", 1f));
            var spawner = (ObjectSpawner)RuntimeHelpers.GetUninitializedObject(typeof(ObjectSpawner));
            Pool(ripple, 4);
            Host.Build.Set(spawner, ("_toSpawn", ripple));
            Host.Build.Add<TouchRaycaster>(Host.Build.Object("Touch Raycaster"), ("yellowRipple", spawner));
            return TitleScreen;
        }

        /// <summary>A MoveMainCameraButton on the object, moving the camera to the target at that size.</summary>
        private static MoveMainCameraButton CameraButton(GameObject item, Transform target, float size)
        {
            return Host.Build.Add<MoveMainCameraButton>(item, ("_targetPosition", target), ("_ortographicSize", size));
        }

        #endregion

        #region Board menu

        /// <summary>
        /// The board menu: MenuBoardSelection with a BoardInformation per menu board, the display
        /// peg pools, the reusable elements, the next/previous level buttons, the unlock manager
        /// with its lock prefab, the back-key stack and the parallax background.
        /// </summary>
        private static void BuildBoardMenu()
        {
            GameObject menu = Host.Build.Object("Board Menu", null, BoardSelectionAreaPosition);
            SakuraInt levelIndex = LoadedLevelIndex();
            MenuBoardSelection selection = Host.Build.Add<MenuBoardSelection>(menu,
                ("settings", Host.Build.Asset<MenuBoardSelectionSO>("Board Menu Settings", ("initialMovementTime", 1.5f))), ("_selectedLevelIndex", levelIndex));

            PEGPieceManagerSO pegs = PEGPieceManagerSettings();
            ObjectPools pools = _pools.GetComponent<ObjectPools>();
            foreach (PieceType type in new[] { PieceType.Red, PieceType.Blue })
            {
                Host.Build.Set(pools, ("display" + type + "PEGPieceObjectPool", Pool(PegPrefab<DisplayPEGPiece>(pegs, type, "Display " + type + " Peg"), 24)));
            }

            var settings = Host.Build.Asset<ButtonSelectBoardSettingsSO>("Board Select Settings", ("boardMoveTime", 1f));
            var boards = MenuBoards.Select(b => (b.type, b.position, progress: BoardProgress(b.type)))
                .Select(b => (b.type, b.progress, board: MenuBoard(menu.transform, b.type, b.position, b.progress))).ToList();
            var information = new List<BoardInformation>();
            var unlocks = new List<BoardUnlockInformation>();
            for (int i = 0; i < boards.Count; i++)
            {
                (Board.BoardType type, SakuraString progress, Board board) = boards[i];
                SakuraBool unlocked = BoardUnlocked(type);
                GameObject dummy = EngineLoop.CreatePrefab("Locked " + type);
                Host.Build.Add<SpriteRenderer>(dummy);
                information.Add(new BoardInformation { board = board, boardLevelClearProgress = progress, preRequisiteToBeEnabled = unlocked, dummyPrefab = dummy });
                unlocks.Add(new BoardUnlockInformation { itemName = type.ToString(), hasBoardBeenUnlocked = unlocked, board = board, requiredLevelsToUnlock = i == 0 ? 0 : RequiredLevelsToUnlock });

                // Picking the board moves every other board away from it, 40 units further along the line between them.
                GameObject select = Host.Build.Object("Select", board.transform);
                var away = boards.Where(other => other.board != board).Select(other =>
                {
                    Vector3 offset = other.board.transform.localPosition - board.transform.localPosition;
                    var movement = new BoardSelectionScreenBoardMovement(other.board.gameObject, Vector3.zero);
                    movement.newBoardPosition = Host.Build.Object(other.type + " Away", select.transform, offset + offset.normalized * 40f).transform;
                    return movement;
                }).ToList();
                Canvas parentCanvas = Host.Build.Add<Canvas>(select);
                Host.Build.Add<Button>(select).onClick.AddPersistentListener(Host.Build.Add<ButtonSelectBoard>(select,
                    ("_settings", settings), ("_targetBoardPosition", board.transform), ("_levelBoard", board), ("_parentCanvas", parentCanvas),
                    ("_levelBoardButtons", board.levelButtonsCanvas), ("_levelSelectionBoardButtons", board.levelSelectionButtonsCanvas),
                    ("_levelsToLoad", Levels.BoardLevels(type)), ("_loadedBoardProgress", progress), ("_isBoardUnlocked", unlocked),
                    ("_boardsToMove", away)), nameof(ButtonSelectBoard.SelectThisBoard));
            }
            Host.Build.Set(selection, ("_boardInformation", information));

            GameObject back = Host.Build.Object("Back Button", menu.transform);
            Button backButton = Host.Build.Add<Button>(back);
            CameraButton(back, _boardSelectionArea, BoardSelectionOrthographicSize);
            ButtonBackToBoardSelectionMenu backToMenu = Host.Build.Add<ButtonBackToBoardSelectionMenu>(back, ("isTopIcon", true));
            backButton.onClick.AddPersistentListener(backToMenu, nameof(ButtonBackToBoardSelectionMenu.GoBack));
            // The settings buttons (the one beside a chosen board and the menu's own); MainScene.Settings.cs wires them to the settings menu.
            GameObject toSettings = Host.Build.Object("Settings Button", menu.transform);
            Host.Build.Add<Button>(toSettings);
            GameObject legend = Host.Build.Object("Levels Cleared Legend", menu.transform);
            Host.Build.Add<Image>(legend);
            GameObject menuSettings = Host.Build.Object("Menu Settings Button", menu.transform, new Vector3(17f, 11f, 0f));
            Host.Build.Add<Button>(menuSettings);
            Host.Build.Add<ButtonSettingsMenu>(menuSettings, ("_currentCameraPos", _boardSelectionArea), ("_currentCameraOrtographicSize", BoardSelectionOrthographicSize));

            GameObject switches = Host.Build.Object("Level Switch Canvas", menu.transform);
            Host.Build.Add<Canvas>(switches);
            Type switchType = typeof(ButtonLevelSwitch).GetNestedType("EButtonType", BindingFlags.NonPublic);
            SakuraBool immediately = RuntimeBool("ChangeButtonStateImmediately");
            ButtonLevelSwitch LevelSwitch(string name, int buttonType)
            {
                GameObject item = Host.Build.Object(name, switches.transform);
                Host.Build.Add<Image>(item);
                Button button = Host.Build.Add<Button>(item);
                ButtonLevelSwitch levelSwitch = Host.Build.Add<ButtonLevelSwitch>(item, ("_selectedLevelIndex", levelIndex),
                    ("_changeButtonStateImmediately", immediately), ("_buttonType", Enum.ToObject(switchType, buttonType)));
                button.onClick.AddPersistentListener(levelSwitch, nameof(ButtonLevelSwitch.ChangeLevel));
                return levelSwitch;
            }
            Host.Build.Set(selection, ("_reusuableCancelSelectionCanvas", Host.Build.Add<Canvas>(Host.Build.Object("Cancel Selection Canvas", menu.transform))),
                ("_reusuableMoveToSettingsButton", Host.Build.Add<ButtonMoveToSettings>(toSettings, ("isTopIcon", true))),
                ("_backToBoardSelection", backToMenu), ("_levelsClearedLegend", Host.Build.Add<ImageLevelSelectLegend>(legend)),
                ("_previousLevelButton", LevelSwitch("Previous Level", 0)), ("_nextLevelButton", LevelSwitch("Next Level", 1)));

            GameObject unlockManager = Host.Build.Object("Board Unlock Manager");
            Host.Build.Add<AudioSource>(unlockManager);
            Host.Build.Add<BoardUnlockManager>(unlockManager, ("_boardsToUnlock", unlocks), ("_boardUnlockProgress", LockPrefab()),
                ("_boardSelectionMenuPosition", _boardSelectionArea), ("_pegPieceAppearSE", Sound("Peg Appear")));
            BuildBoardUnlockQuests(unlocks, information);
            Host.Build.Add<MobileBackButton>(Host.Build.Object("Mobile Back Button"));
            BuildParallax();
        }

        /// <summary>
        /// A menu board: the board with its holes, its image, the select button, the level
        /// selection canvas with a ButtonSelectLevel on each hole, the level numbers (coloured by
        /// the board's progress) and the
        /// in-level canvas (holding the board's Cancel). The canvases start off, as does the
        /// undo/redo canvas, until the board or a level is chosen.
        /// </summary>
        private static Board MenuBoard(Transform menu, Board.BoardType type, Vector3 position, SakuraString progress)
        {
            GameObject root = Host.Build.Object("Board " + type, menu, position);
            Board board = BuildBoard(root, type);
            board.undoRedoCanvas.enabled = false;
            Canvas OffCanvas(string name)
            {
                Canvas canvas = Host.Build.Add<Canvas>(Host.Build.Object(name, root.transform));
                canvas.enabled = false;
                return canvas;
            }
            Canvas levelSelection = OffCanvas("Level Selection"), levelButtons = OffCanvas("Level Buttons");
            root.transform.Find("Cancel").SetParent(levelButtons.transform, false);
            Canvas numbers = OffCanvas("Level Numbers");
            var levelNumbers = new List<LevelNumberTextColor>();
            foreach (BoardHole hole in board.boardHoles)
            {
                GameObject level = Host.Build.Object("Level " + hole.id, levelSelection.transform, hole.transform.localPosition);
                ButtonSelectLevel select = Host.Build.Add<ButtonSelectLevel>(level, ("_holeID", hole.id));
                Host.Build.Add<Button>(level).onClick.AddPersistentListener(select, nameof(ButtonSelectLevel.SelectLevel));
                GameObject number = Host.Build.Object("Number " + hole.id, numbers.transform, hole.transform.localPosition);
                Host.Build.Add<TextMeshProUGUI>(number, ("m_text", hole.id.ToString()));
                levelNumbers.Add(Host.Build.Add<LevelNumberTextColor>(number, ("_levelProgress", progress), ("_levelIndex", hole.id),
                    ("_blue", new Color(0.2f, 0.4f, 1f)), ("_red", new Color(1f, 0.25f, 0.25f))));
            }
            Host.Build.Set(board, ("boardImage", Host.Build.Add<SpriteRenderer>(Host.Build.Object("Board Image", root.transform))),
                ("levelSelectionButtonsCanvas", levelSelection), ("levelButtonsCanvas", levelButtons),
                ("levelNumbersHandler", Host.Build.Add<LevelNumbersHandler>(numbers.gameObject, ("_levelNumbers", levelNumbers))),
                ("nextPreviousButtonXOffset", Boards.Of(type).Positions.Max(p => p.x) + 1.5f));
            return board;
        }

        /// <summary>
        /// The lock prefab: the lock's animator (with its sound hooks), the previous board's mini
        /// image as the legend and the "cleared/required" label.
        /// </summary>
        private static GameObject LockPrefab()
        {
            GameObject prefab = EngineLoop.CreatePrefab("Board Lock");
            GameObject Child(string name, float x)
            {
                var item = new GameObject(name);
                item.transform.SetParent(prefab.transform, false);
                item.transform.localPosition = new Vector3(x, 0f, 0f);
                return item;
            }
            GameObject lockSprite = Child("Lock", 0f), label = Child("Progress", 1f);
            Host.Build.Add<AudioSource>(lockSprite);
            // The lock's clips: unlocking shakes it and opens it, locking closes it, each with its sound.
            Host.Build.Add<Animator>(lockSprite).AddClip("Unlock", (0f, "Shake_Start"), (0.75f, "Unlocked_SE"));
            Host.Build.Add<Animator>(lockSprite).AddClip("Lock", (0.75f, "Locked_SE"));
            LockSoundEffects sounds = Host.Build.Add<LockSoundEffects>(lockSprite, ("_lockedSE", Sound("Locked")), ("_unlockedSE", Sound("Unlocked")), ("_shakeSE", Sound("Shake")));
            Host.Build.Add<TextMeshProUGUI>(label);
            Host.Build.Add<BoardUnlockProgress>(prefab, ("_progressLegendGraphic", Host.Build.Add<Image>(Child("Legend", -1f))),
                ("_lockSprite", Host.Build.Add<Animator>(lockSprite)), ("_lockSoundEffects", sounds),
                ("_unlockProgress", Host.Build.Add<LabelBoardUnlockProgress>(label)), ("_settings", Host.Build.Asset<BoardUnlockProgressSO>("Board Unlock Progress Settings")));
            return prefab;
        }

        /// <summary>The PEG piece settings of the scene's PEGPieceManager.</summary>
        private static PEGPieceManagerSO PEGPieceManagerSettings()
        {
            return EngineLoop.RootObjects().Select(o => o.GetComponent<PEGPieceManager>()).First(m => m != null).settings;
        }

        #endregion

        #region Parallax

        /// <summary>
        /// The background layers: as the camera goes from the title (x 0) to the board menu
        /// (x 40), the far layer follows it to x 36 and the near one to x 24, so the near one
        /// seems to pass by faster.
        /// </summary>
        private static void BuildParallax()
        {
            GameObject parallax = Host.Build.Object("Parallax Manager");
            Transform Marker(string name, float x) => Host.Build.Object(name, parallax.transform, new Vector3(x, 0f, 0f)).transform;
            Transform cameraFrom = Marker("Camera From", 0f), cameraTo = Marker("Camera To", BoardSelectionAreaPosition.x);
            var items = new List<ParallaxSettings>();
            foreach ((string name, float end) in new[] { ("Background Far", 36f), ("Background Near", 24f) })
            {
                GameObject layer = Host.Build.Object(name, parallax.transform);
                Host.Build.Add<SpriteRenderer>(layer);
                var item = new ParallaxSettings();
                Host.Build.Set(item, ("_parallaxType", ParallaxSettings.EParallaxType.Simple2D), ("_simple2DAxesToUse", ParallaxSettings.ESimple2DAxesToUse.X),
                    ("_toMove", layer.transform), ("_toMoveBottomLeft", Marker(name + " From", 0f)), ("_toMoveTopRight", Marker(name + " To", end)),
                    ("_toCheck", EngineLoop.RootObjects().First(o => o.GetComponent<Camera>() != null).transform), ("_toCheckBottomLeft", cameraFrom), ("_toCheckTopRight", cameraTo), ("_debug_itemName", name));
                items.Add(item);
            }
            Host.Build.Add<ParallaxManager>(parallax, ("_parallaxedItems", items));
        }

        #endregion
    }
}
