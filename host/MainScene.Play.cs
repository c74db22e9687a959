using System.Collections.Generic;
using System.Linq;
using CydaLin.Paths;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Sakura.Core;
using Sakura.Core.Performance;
using Sakura.Core.Tools;
using UnityEngine;
using UnityEngine.UI;
using Persistence = Sakura.Core.BaseSakuraVariableSO.EVariablePersistenceType;
using PieceType = PEGPiece.PieceType;

namespace Host
{
    /// <summary>
    /// The play part of the Main scene: the managers a level's load, play and clear reach, the peg
    /// and outline pools, a board prefab for each board type, and the tutorial with the title
    /// screen it hands on to.
    /// </summary>
    public static partial class MainScene
    {
        /// <summary>The board settings of the last build (FSM names and the board prefabs).</summary>
        public static BoardManagerSO BoardSettings { get; private set; }

        /// <summary>A value that lives only while the game runs (move counts, the UI lock).</summary>
        public static SakuraInt RuntimeInt(string id) => Host.Build.Variable<SakuraInt, SakuraIntSO, int>(id, 0, Persistence.NonStorable);

        public static SakuraBool RuntimeBool(string id) => Host.Build.Variable<SakuraBool, SakuraBoolSO, bool>(id, false, Persistence.NonStorable);

        #region Managers

        /// <summary>
        /// The managers, the pools and the board prefabs. TManager is GameManager here and
        /// DemoGameManager in the Demo scene; the manager is returned for its scene's own fields.
        /// </summary>
        public static TManager BuildPlay<TManager>(GameObject camera) where TManager : GameManager
        {
            Host.Build.Add<MainCamera>(camera);
            SakuraInt animationSpeed = SettingInt("AnimationSpeed", 3);
            PEGPieceManagerSO pegs = Host.Build.Asset<PEGPieceManagerSO>("PEG Piece Settings",
                ("pegPieceSpeed", SettingInt("PEGPieceSpeed", 3)), ("animationSpeed", animationSpeed), ("idleWaitTime", new RangedFloat(8f, 15f)));
            foreach (string sound in new[] { "idle", "clickDown", "clickUp", "clickUpLight", "slide" }) { Host.Build.Set(pegs, (sound, Sound(sound))); }
            foreach (PieceType type in new[] { PieceType.Red, PieceType.Blue })
            {
                string colour = type.ToString().ToLowerInvariant();
                Host.Build.Set(pegs, (colour + "PEGPiece", PegPrefab<PEGPiece>(pegs, type, type + " Peg")), (colour + "PEGPieceOutline", OutlinePrefab(type)));
            }
            BoardSettings = Host.Build.Asset<BoardManagerSO>("Board Settings", ("animationSpeed", animationSpeed));
            foreach (Board.BoardType type in Boards.Types)
            {
                GameObject prefab = EngineLoop.CreatePrefab("Board " + type);
                BuildBoard(prefab, type);
                Host.Build.Set(BoardSettings, (char.ToLowerInvariant(type.ToString()[0]) + type.ToString().Substring(1) + "Board", prefab));
            }

            GameObject managers = Host.Build.Object("Game Managers");
            const int Lines = 8;
            TManager manager = Host.Build.Add<TManager>(managers,
                ("_settings", Host.Build.Asset<GameManagerSO>("Game Manager Settings", ("lineSEs", Enumerable.Range(1, Lines).Select(i => Sound("Line " + i)).ToList()))),
                ("_loadedLevelIndex", LoadedLevelIndex()),
                ("_PEGPiecesMoved", Host.Build.Int("PEGPiecesMoved")),
                ("_levelsCleared", Host.Build.Int("LevelsCleared")),
                ("_dailyLevelsCleared", Host.Build.Int("DailyLevelsCleared")),
                ("_broDuckAchievementObtained", Host.Build.Bool("BroDuckAchievementObtained")),
                ("_showHints", SettingBool("ShowHints", true)));
            Host.Build.Add<PEGPieceManager>(managers, ("settings", pegs), ("clickDownAudioSource", managers.AddComponent<AudioSource>()),
                ("clickUpAudioSource", managers.AddComponent<AudioSource>()), ("clickUpLightAudioSource", managers.AddComponent<AudioSource>()),
                ("slideAudioSource", managers.AddComponent<AudioSource>()));
            Host.Build.Add<BoardManager>(managers, ("settings", BoardSettings));
            Host.Build.Add<MovementManager>(managers, ("_redoMovementsCount", RuntimeInt("RedoMovementsCount")),
                ("_undoMovementsCount", RuntimeInt("UndoMovementsCount")), ("_autoSelectLastPiece", Host.Build.Bool("AutoSelectLastPiece")));
            Host.Build.Add<SortingOrderManager>(managers, ("settings", Host.Build.Asset<SortingOrderManagerSO>("Sorting Order Settings")));
            Host.Build.Add<RippleEffectManager>(managers, ("settings", Host.Build.Asset<RippleSettingsSO>("Ripple Settings", ("animationSpeed", animationSpeed))),
                ("levelClearedSEAudioSources", Enumerable.Range(0, Lines).Select(i => managers.AddComponent<AudioSource>()).ToList()));
            Host.Build.Add<SoftlockPreventer>(managers, ("_areInteractablesLocked", RuntimeBool("AreInteractablesLocked")));

            GameObject pile = Host.Build.Object("Discard Pile");
            Host.Build.Add<DiscardPileManager>(pile, ("farLeft", Host.Build.Object("Far Left", pile.transform).transform),
                ("farRight", Host.Build.Object("Far Right", pile.transform).transform));

            _pools = Host.Build.Object("Object Pools");
            Host.Build.Add<ObjectPoolManager>(_pools);
            Host.Build.Add<ObjectPools>(_pools, ("redPEGPieceObjectPool", Pool(pegs.redPEGPiece, 20)), ("redPEGPieceOutlineObjectPool", Pool(pegs.redPEGPieceOutline, 6)),
                ("bluePEGPieceObjectPool", Pool(pegs.bluePEGPiece, 20)), ("bluePEGPieceOutlineObjectPool", Pool(pegs.bluePEGPieceOutline, 6)));
            return manager;
        }

        /// <summary>The Object Pools of the last build.</summary>
        private static GameObject _pools;

        /// <summary>A pool of the prefab under Object Pools, registered with the pool manager.</summary>
        private static ObjectPool Pool(GameObject prefab, int size)
        {
            ObjectPool pool = Host.Build.Add<ObjectPool>(Host.Build.Object(prefab.name + " Pool", _pools.transform),
                ("settings", Host.Build.Asset<ObjectPoolSettingsSO>(prefab.name + " Pool Settings", ("pooledObject", prefab), ("initialPoolSize", size),
                    ("maxPoolSizeOption", ObjectPoolSettingsSO.PoolSizeOptions.IndefiniteMax))));
            _pools.GetComponent<ObjectPoolManager>().allObjectPools.Add(prefab, pool);
            return pool;
        }

        /// <summary>A sound asset with a blank clip.</summary>
        private static AudioClipSO Sound(string name) => Host.Build.Asset<AudioClipSO>(name, ("audioClip", Scenes.Clip(name)));

        #endregion

        #region Tutorial and title

        /// <summary>
        /// The camera areas of the tutorial and the title, the title screen and the board menu
        /// (MainScene.Menu.cs; the menu is told of every cleared level) and the GameLoadManager
        /// that plays the tutorial sequence on a first start.
        /// </summary>
        public static void BuildTutorial(GameManager manager)
        {
            GameObject title = BuildTitleScreen();
            Transform titleArea = Host.Build.Object("Title Area").transform;
            Transform tutorialArea = Host.Build.Object("Tutorial Area", null, new Vector3(0f, -20f, 0f)).transform;
            Host.Build.Set(manager, ("_tutorialArea", tutorialArea));
            BuildBoardMenu();

            Host.Build.Add<GameLoadManager>(Host.Build.Object("Game Load Manager"),
                ("_tutorialCleared", Host.Build.Bool("TutorialCleared")),
                ("_titleScreen", title), ("_titleScreenAnimation", title.GetComponent<PlayMakerFSM>()),
                ("_titleScreenOrtographicSize", 5f), ("_titleScreenTargetPosition", titleArea),
                ("_tutorialClearedLevels", Host.Build.String("TutorialClearedLevels", new string('X', Levels.Tutorial.Length))),
                ("_tutorialOrtographicSize", 5.5f), ("_tutorialTargetPosition", tutorialArea),
                ("_tutorialLevelSequence", Levels.TutorialSequence()));
        }

        #endregion

        #region Boards and pegs

        /// <summary>
        /// A board on the given root (a prefab or a scene object): holes 1..N at their positions,
        /// each with a Button to SelectThisHole and a possible movement for each jump (a straight
        /// path, the reverse move's path as its inverse), the Intro/Outro FSM, the cancel button,
        /// the undo, reset and redo buttons and a level-cleared animation of one line per row.
        /// </summary>
        public static Board BuildBoard(GameObject root, Board.BoardType type)
        {
            BoardManagerSO s = BoardSettings;
            BoardShape shape = Boards.Of(type);
            var holes = new List<BoardHole>();
            for (int i = 0; i < shape.Count; i++)
            {
                BoardHole hole = Host.Build.Add<BoardHole>(Host.Build.Object("Hole " + (i + 1), root.transform, shape.Positions[i]), ("id", i + 1));
                Host.Build.Add<Button>(hole.gameObject).onClick.AddPersistentListener(hole, nameof(BoardHole.SelectThisHole));
                holes.Add(hole);
            }
            var paths = new Dictionary<(int, int), BezierPath>();
            foreach (var (from, over, to) in shape.Jumps)
            {
                BezierPath path = Host.Build.Add<BezierPath>(Host.Build.Object("Path to " + to, holes[from - 1].transform));
                path.SetLocalPoints(Vector3.zero, shape.Positions[to - 1] - shape.Positions[from - 1]);
                paths[(from, to)] = path;
            }
            foreach (var (from, over, to) in shape.Jumps)
            {
                holes[from - 1].possibleMovements.Add(new PossibleMovement { newPosition = holes[to - 1], middleHole = holes[over - 1],
                    pathToNewPosition = paths[(from, to)], inversePathToNewPosition = paths[(to, from)] });
            }

            Host.Build.Add<Animator>(root);
            Fsm intro = Graph(root, s.fsmNameIntroOutroAnimation);
            FsmVariables v = intro.Variables;
            v.AddVector3(s.introOutroOvershoot, Vector3.zero);
            Run(intro, s.fsmIntroOutroEvent, v.AddBool(s.introOutroIsAnimationRunning),
                new FsmStateAction[] { Move(v.AddVector3(s.introOutroTargetPosition, Vector3.zero), v.AddFloat(s.introOutroMovementTime), "Moving") },
                new FsmStateAction[] { new Wait { time = v.AddFloat(s.introOutroOffsetCorrectionTime) } });

            CancelSelection cancel = Host.Build.Add<CancelSelection>(Host.Build.Object("Cancel", root.transform));
            Host.Build.Add<Button>(cancel.gameObject).onClick.AddPersistentListener(cancel, nameof(CancelSelection.CancelSelectionButton));

            GameObject canvas = Host.Build.Object("Undo Redo Canvas", root.transform, new Vector3(0f, shape.Positions.Min(p => p.y) - 1.3f, 0f));
            PlayMakerFSM ActionButton<T>(string name, float x, string method, string counterField, string counter) where T : Component
            {
                GameObject item = Host.Build.Object(name, canvas.transform, new Vector3(x, 0f, 0f));
                Button button = Host.Build.Add<Button>(item);
                // Reset and redo start off: they follow their counter only from its first change.
                button.interactable = name == "Undo";
                button.onClick.AddPersistentListener(Host.Build.Add<T>(item, (counterField, RuntimeInt(counter))), method);
                Fsm f = Graph(item, s.fsmNameButtonIntroOutro);
                FsmBool running = f.Variables.AddBool(s.isButtonAnimationRunning);
                FsmStateAction[][] Waits(params string[] times) => times.Select(t => new FsmStateAction[] { new Wait { time = f.Variables.AddFloat(t) } }).ToArray();
                Run(f, s.fsmButtonIntroEvent, running, Waits(s.fsmButtonIntroMoveUpTime, s.fsmButtonIntroOffsetCorrectionTime, s.fsmButtonIntroMoveToTheSideTime));
                Run(f, s.fsmButtonOutroEvent, running, Waits(s.fsmButtonOutroMoveToTheCenter, s.fsmButtonOutroOffsetCorrectionTime, s.fsmButtonOutroMoveDownTime));
                return item.GetComponent<PlayMakerFSM>();
            }

            var animation = new LevelClearedAnimationInformation();
            foreach (var row in Enumerable.Range(0, shape.Count).GroupBy(i => shape.Rows[i]))
            {
                var line = new LevelClearedAnimationLine();
                line.animationLineHoles.AddRange(row.Select(i => new LevelClearedAnimationHole { boardHole = holes[i], pieceType = i % 2 == 0 ? PieceType.Blue : PieceType.Red }));
                animation.animationLines.Add(line);
            }

            return Host.Build.Add<Board>(root, ("boardType", type), ("boardHoles", holes),
                ("defaultOnDisableAction", APooledObject.EOnDisableAction.Nothing),
                ("levelClearedAnimations", new List<LevelClearedAnimationInformation> { animation }),
                ("undoRedoCanvas", Host.Build.Add<Canvas>(canvas)),
                ("undoButton", ActionButton<UndoButton>("Undo", -1.2f, nameof(UndoButton.UndoRequest), "_undoMovementsCount", "UndoMovementsCount")),
                ("resetButton", ActionButton<ResetButton>("Reset", 0f, nameof(ResetButton.ResetRequest), "_undoMovementsCount", "UndoMovementsCount")),
                ("redoButton", ActionButton<RedoButton>("Redo", 1.2f, nameof(RedoButton.RedoRequest), "_redoMovementsCount", "RedoMovementsCount")),
                // A new board frames the camera while it still waits below its place for the intro.
                ("relativeCameraPosition", new Vector3(0f, 0.3f + s.introOutroPositionOffset, -1f)));
        }

        /// <summary>
        /// A peg prefab: PEGPiece with its path mover, Animator, MeshRenderer and AudioSource, and
        /// the "Move Towards Target" and "Discard Piece" FSMs raising their running flags while
        /// the move or the discard runs.
        /// </summary>
        private static GameObject PegPrefab<T>(PEGPieceManagerSO s, PieceType type, string name) where T : PEGPiece
        {
            GameObject root = EngineLoop.CreatePrefab(name);
            PegGraphs(root, s);
            Host.Build.Add<T>(root, ("pieceType", type));
            return root;
        }

        /// <summary>The "Move Towards Target" and "Discard Piece" FSMs of a peg (or a settings preview peg).</summary>
        private static void PegGraphs(GameObject root, PEGPieceManagerSO s)
        {
            Fsm move = Graph(root, s.fsmNameMoveTowardsTarget);
            FsmVariables v = move.Variables;
            Run(move, s.fsmMoveTowardsTargetEvent, v.AddBool(s.fsmMoveTowardsTargetBoolIsAnimationRunning),
                new FsmStateAction[] { Move(v.AddVector3(s.fsmMoveTowardsV3Target, Vector3.zero), v.AddFloat(s.fsmMoveTowardsFloatMovementTime), s.goUpParameterName) });

            Fsm discard = Graph(root, s.fsmNameDiscardPiece);
            v = discard.Variables;
            FsmBool toPile = v.AddBool(s.fsmDiscardBoolIsMovingToPile);
            v.AddFloat(s.fsmDiscardPingPong);
            Run(discard, s.fsmDiscardPieceEvent, v.AddBool(s.fsmDiscardBoolIsAnimationRunning),
                new FsmStateAction[] { new Wait { time = v.AddFloat(s.fsmDiscardMoveUp) } },
                new FsmStateAction[] { new Wait { time = v.AddFloat(s.fsmDiscardHold) } },
                new FsmStateAction[] { Flag(toPile, true), Move(v.AddVector3(s.fsmDiscardV3Target, Vector3.zero), v.AddFloat(s.fsmDiscardDiscard), s.goOutParameterName) },
                new FsmStateAction[] { Flag(toPile, false), new Wait { time = v.AddFloat(s.fsmDiscardEaseToPosition) } });
        }

        private static GameObject OutlinePrefab(PieceType type)
        {
            GameObject root = EngineLoop.CreatePrefab(type + " Outline");
            Host.Build.Add<PEGPieceOutline>(root, ("outlineType", type));
            return root;
        }

        #endregion

        #region FSM graphs

        /// <summary>A new FSM on the object, waiting in its "Listener" state.</summary>
        private static Fsm Graph(GameObject item, string name)
        {
            PlayMakerFSM component = item.AddComponent<PlayMakerFSM>();
            component.FsmName = name;
            component.Fsm.AddState("Listener");
            return component.Fsm;
        }

        /// <summary>
        /// On the event, from Listener: the steps' states in turn (each left when its actions have
        /// finished) with the flag raised from the first, lowered after the last, then Listener.
        /// </summary>
        private static void Run(Fsm fsm, string eventName, FsmBool flag, params FsmStateAction[][] steps)
        {
            string previous = "Listener", transition = eventName;
            for (int i = 0; i <= steps.Length; i++)
            {
                string state = eventName + " " + (i + 1);
                fsm.AddState(state, i == steps.Length ? new[] { Flag(flag, false) } : i == 0 ? steps[0].Prepend(Flag(flag, true)).ToArray() : steps[i]);
                fsm.AddTransition(previous, transition, state);
                previous = state;
                transition = "FINISHED";
            }
            fsm.AddTransition(previous, transition, "Listener");
        }

        private static SetBoolValue Flag(FsmBool flag, bool value) => new SetBoolValue { boolVariable = flag, boolValue = value };

        /// <summary>Moves the owner to the target in the given time, then clears the animator bool.</summary>
        private static MovePieceAction Move(FsmVector3 target, FsmFloat time, string animatorBool)
        {
            return new MovePieceAction { waitUntilDone = true, transitionDuration = time, initialOffset = 0f, targetPosition = target, parameterName = animatorBool };
        }

        #endregion
    }
}
