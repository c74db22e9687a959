/*
 * Builds, caches and saves the daily puzzles for the Circle, DoubleDiamond, Hexagon and Cross
 * boards. On a new day, Start stamps today's date, resets each board's progress string and fills
 * each board's list with uninitialized placeholders; on the same day it rebuilds the lists from
 * the saved strings. Both paths then start a chain of tagged coroutines that generate each
 * uninitialized level, one per frame and board after board, and save all the strings when the
 * chain ends. Each level is grown backwards from two pieces by reverse jumps, seeded from the day,
 * board and index. GetDailyLevel stops the chain, builds a missing level at once and restarts the
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MovementEffects;

using Sakura.Core;

using UnityEngine;

public class DailyLevelManager : Singleton<DailyLevelManager>
{
    /// <summary>
    /// Board codes used only in the seed, where each is multiplied by ten in GetLevelSeed.
    /// </summary>
    private readonly Dictionary<Board.BoardType, int> _boardTypeIntIDDictionary = new Dictionary<Board.BoardType, int>()
    {
        { Board.BoardType.Circle, 1 },
        { Board.BoardType.DoubleDiamond, 2 },
        { Board.BoardType.Hexagon, 3 },
        { Board.BoardType.Cross, 4 },
    };

    /// <summary>
    /// Highest level index per board. Each board keeps max+1 levels (Circle uses indices 0..16, 17
    /// levels). GenerateDailyLevel also takes max+1 as the board's hole count, with hole IDs 1 to
    /// max+1.
    /// </summary>
    public readonly Dictionary<Board.BoardType, int> boardTypeMaxLevelIndexDictionary = new Dictionary<Board.BoardType, int>()
    {
        { Board.BoardType.Circle, 16 },
        { Board.BoardType.DoubleDiamond, 16 },
        { Board.BoardType.Hexagon, 21 },
        { Board.BoardType.Cross, 31 },
    };

    /// <summary>
    /// Shared by every generation and save coroutine, so a single KillCoroutines call stops the
    /// whole chain.
    /// </summary>
    private const string GENERATING_LEVEL_COROUTINE_TAG = "DailyLevelManager_GENERATING";

    [SerializeField] private DailyLevelManagerSO _settings;
    [SerializeField] private SakuraString _lastDayPlayed;

    [SerializeField] private DailyLevelBoardInformation _dailyCircleBoard;
    [SerializeField] private DailyLevelBoardInformation _dailyDDiamondBoard;
    [SerializeField] private DailyLevelBoardInformation _dailyHexagonBoard;
    [SerializeField] private DailyLevelBoardInformation _dailyCrossBoard;

    /// <summary>
    /// True when the stored day string differs from today's by exact string comparison; that case
    /// sends Start to PrepareDailyLevels.
    /// </summary>
    private bool LastPlayedOtherDay { get { return !_lastDayPlayed.LocalValue.Equals(CommonlyUsedStrings.DateTimeNow); } }

    /// <summary>
    /// Waits one frame. Its only role is to be the first handle in the generation chain, so the
    /// Circle step has something to wait on.
    /// </summary>
    System.Collections.Generic.IEnumerator<float> IEEmpty()
    {
        yield return Timing.WaitForOneFrame;
    }

    /// <summary>
    /// Last link of the chain: saves the strings only after the Cross step has finished.
    /// </summary>
    IEnumerator<float> SaveWhenDone(CoroutineHandle handle)
    {
        yield return Timing.WaitUntilDone(handle);
        SaveCachedLevels();
    }

    /// <summary>
    /// Waits for the previous board's coroutine, then replaces each uninitialized slot with a
    /// generated level, yielding one frame after each. Slots that are already initialized, whether
    /// loaded from the save or built by GetDailyLevel, are skipped, so the chain can restart
    /// without redoing work.
    /// </summary>
    IEnumerator<float> IEGraduallyGenerateLevels(DailyLevelBoardInformation dailyInformation, CoroutineHandle handle)
    {
        yield return Timing.WaitUntilDone(handle);

        for (int i = 0; i < dailyInformation.cachedDailyLevels.Count; i++)
        {
            if (dailyInformation.cachedDailyLevels[i].HasBeenInitialized)
            {
                continue;
            }

            dailyInformation.cachedDailyLevels[i] = GenerateDailyLevel(dailyInformation.dailyLevelBoard.boardType, i);
            yield return Timing.WaitForOneFrame;
        }
    }

    private DailyLevelBoardInformation GetDailyInformation(Board.BoardType boardType)
    {
        switch (boardType)
        {
            case Board.BoardType.Circle:
                return _dailyCircleBoard;
            case Board.BoardType.DoubleDiamond:
                return _dailyDDiamondBoard;
            case Board.BoardType.Hexagon:
                return _dailyHexagonBoard;
            case Board.BoardType.Cross:
                return _dailyCrossBoard;
            default:
                return null;
        }
    }

    /// <summary>
    /// Seed = index + boardCode*10 + today*1000 + extra*10, and extra counts only when positive.
    /// Example: Hexagon (code 3) at index 4 with extra 0 gives 34 + today*1000; a retry with extra
    /// 1 adds 10, giving 44 + today*1000.
    /// </summary>
    private int GetLevelSeed(Board.BoardType boardType, int indexID, int extraSeed = 0)
    {
        var seed = 0;

        seed += indexID;
        seed += _boardTypeIntIDDictionary[boardType] * 10;
        seed += CommonlyUsedInts.TodayAsInt * 1000;

        if (extraSeed > 0)
        {
            seed += extraSeed * 10;
        }

        return seed;
    }

    #region Generation Logic Region
    /// <summary>
    /// Builds a level by running jumps in reverse. It starts from one red and one blue piece; each
    /// step takes a filled hole and moves its piece to an empty landing hole, and an empty middle
    /// hole is filled with a piece of the same colour. If too few pieces end up on the board, it
    /// calls itself with newSeed + 1 to get a different random sequence.
    /// </summary>
    private CachedDailyLevel GenerateDailyLevel(Board.BoardType boardType, int indexID, int newSeed = 0)
    {
        var tempCachedInformation = new CachedDailyLevel(boardType, new List<LevelPiece>());

        // Both counters start at 1 for the two starting pieces and grow only when a move fills a
        // middle hole.
        int redPiecesPlaced = 1;
        int bluePiecesPlaced = 1;
        // Also serves as the hole count. Holes are numbered 1..max+1, e.g. 17 for Circle, and the
        // map below holds each of them as Unspecified until it is filled.
        int numberOfPossibleBoardSpots = boardTypeMaxLevelIndexDictionary[boardType] + 1;
        Dictionary<int, PEGPiece.PieceType> boardColorMap = new Dictionary<int, PEGPiece.PieceType>();

        Board dailyBoard = GetDailyInformation(boardType).dailyLevelBoard;

        //Initialize dictionary
        for (int i = 1; i < (numberOfPossibleBoardSpots + 1); i++)
        {
            boardColorMap.Add(i, PEGPiece.PieceType.Unspecified);
        }
        // Seeds Unity's global random generator, so every Random call below, including the chance
        // rolls, follows a seed made from the day, board, index and retry count.
        UnityEngine.Random.InitState(GetLevelSeed(boardType, indexID, newSeed));

        int maxColorDifference = (int)_settings.maxColorDifference;
        int levelFreeSpaces = (int)_settings.levelFreeSpaces;
        int totalMovements = (int)_settings.piecesMovedPerPuzzle;

        //Create initial game CachedLevelInformation
        int idRedPiece = UnityEngine.Random.Range(1, boardTypeMaxLevelIndexDictionary[boardType] + 2);
        int idBluePiece = UnityEngine.Random.Range(1, boardTypeMaxLevelIndexDictionary[boardType] + 2);
        while (idRedPiece == idBluePiece)
        {
            idBluePiece = UnityEngine.Random.Range(1, boardTypeMaxLevelIndexDictionary[boardType] + 2);
        }
        boardColorMap[idBluePiece] = PEGPiece.PieceType.Blue;
        boardColorMap[idRedPiece] = PEGPiece.PieceType.Red;

        List<int> movableHoleIDs = new List<int>();
        var filledHoleIDs = new System.Collections.Generic.HashSet<int>();

        filledHoleIDs.Add(idBluePiece);
        filledHoleIDs.Add(idRedPiece);

        // Fruitless attempts lengthen the loop so they don't use up the move budget; their own
        // limit is checked inside. For example, a budget of 30 with 4 failed tries allows up to 34
        // passes.
        for (int numberOfFruitlessAttempts = 0, i = 0; i < (totalMovements + numberOfFruitlessAttempts); i++)
        {
            // Stops once the empty holes drop to levelFreeSpaces or fewer. For example, 17 holes
            // with 14 filled leave 3 empty, which ends the loop when levelFreeSpaces is 3.
            if ((numberOfPossibleBoardSpots - filledHoleIDs.Count) <= levelFreeSpaces)
            {
                break;
            }
            if (_settings.maxAllowedFruitlessAttempts <= numberOfFruitlessAttempts)
            {
                break;
            }

            movableHoleIDs.Clear();

            // Copies the set so candidates can be removed as they are drawn without touching
            // filledHoleIDs.
            foreach (var movableHoleID in filledHoleIDs)
            {
                movableHoleIDs.Add(movableHoleID);
            }

            var selectedFillerHoleID = -1;
            PEGPiece.PieceType selectedFillerPiece = PEGPiece.PieceType.Unspecified;

            // Draws filled holes at random, without replacement, until one passes the
            // colour-balance rule.
            while (movableHoleIDs.Count > 0)
            {

                selectedFillerHoleID = movableHoleIDs[UnityEngine.Random.Range(0, movableHoleIDs.Count)];
                movableHoleIDs.Remove(selectedFillerHoleID);

                selectedFillerPiece = boardColorMap[selectedFillerHoleID];

                // While the colour counts differ by less than maxColorDifference, any drawn piece
                // is accepted; otherwise only a piece of the colour with fewer pieces can be
                // chosen. Example: blue 5 and red 2 with a limit of 3 accept only red holes.
                if (Math.Abs(bluePiecesPlaced - redPiecesPlaced) < maxColorDifference)
                {
                    break;
                }

                if ((bluePiecesPlaced > redPiecesPlaced) && (selectedFillerPiece == PEGPiece.PieceType.Red))
                {
                    break;
                }
                else if ((redPiecesPlaced > bluePiecesPlaced) && (selectedFillerPiece == PEGPiece.PieceType.Blue))
                {
                    break;
                }

                // Clears the choice, so running out of candidates leaves the markers that count as
                // a fruitless attempt.
                selectedFillerPiece = PEGPiece.PieceType.Unspecified;
                selectedFillerHoleID = -1;
            }

            if ((selectedFillerPiece == PEGPiece.PieceType.Unspecified) || (selectedFillerHoleID == -1))
            {
                numberOfFruitlessAttempts++;
                continue;
            }

            // Candidate moves come from the chosen hole's possibleMovements on the daily board and
            // are tried in random order by index.
            var possibleMovements = dailyBoard.FindHoleWithID(selectedFillerHoleID).possibleMovements;
            PossibleMovement selectedMovement = null;

            movableHoleIDs.Clear();
            for (int j = 0; j < possibleMovements.Count; j++)
            {
                movableHoleIDs.Add(j);
            }

            while (movableHoleIDs.Count > 0)
            {
                int randomHoleIdMovementIndex = movableHoleIDs[UnityEngine.Random.Range(0, movableHoleIDs.Count)];
                movableHoleIDs.Remove(randomHoleIdMovementIndex);

                selectedMovement = possibleMovements[randomHoleIdMovementIndex];

                // The landing hole must be empty. An empty middle is taken by chance; a middle
                // holding the other colour is always accepted.
                if (boardColorMap[selectedMovement.newPosition.id] == PEGPiece.PieceType.Unspecified)
                {
                    // The roll succeeds when the configured chance is above a draw in 0..99, so a
                    // chance of 55 succeeds for draws 0..54. When the roll fails, an empty middle
                    // can't pass the second test either, so the move is dropped.
                    if (((int)_settings.chanceOfGoingForEmptySpace > UnityEngine.Random.Range(0, 100))
                        && (boardColorMap[selectedMovement.middleHole.id] == PEGPiece.PieceType.Unspecified))
                    {
                        break;
                    }

                    if (boardColorMap[selectedMovement.middleHole.id] != selectedFillerPiece
                        && boardColorMap[selectedMovement.middleHole.id] != PEGPiece.PieceType.Unspecified)
                    {
                        break;
                    }
                }
                // Reached only for a rejected move. Leaving null here lets the check below count a
                // pick with no usable move as fruitless.
                selectedMovement = null;
            }

            if (selectedMovement == null)
            {
                numberOfFruitlessAttempts++;
                continue;
            }

            // A filled middle stays as it is. Only an empty middle gains a new piece, and that is
            // the one step that raises the piece count.
            if (boardColorMap[selectedMovement.middleHole.id] == PEGPiece.PieceType.Unspecified)
            {
                boardColorMap[selectedMovement.middleHole.id] = selectedFillerPiece;

                filledHoleIDs.Add(selectedMovement.middleHole.id);

                if (selectedFillerPiece == PEGPiece.PieceType.Red)
                {
                    redPiecesPlaced++;
                }
                else if (selectedFillerPiece == PEGPiece.PieceType.Blue)
                {
                    bluePiecesPlaced++;
                }
            }

            // Moves the piece from its hole to the landing hole in both the colour map and the
            // filled set.
            boardColorMap[selectedFillerHoleID] = PEGPiece.PieceType.Unspecified;
            boardColorMap[selectedMovement.newPosition.id] = selectedFillerPiece;

            filledHoleIDs.Remove(selectedFillerHoleID);
            filledHoleIDs.Add(selectedMovement.newPosition.id);
        }

        // Retries with a new seed when too few pieces were placed; each retry shifts the seed by
        // 10.
        if ((int)_settings.minAllowedPEGPieces > filledHoleIDs.Count)
        {
            return GenerateDailyLevel(boardType, indexID, newSeed + 1);
        }

        // Copies only coloured holes into the level, using the hole ID as boardHoleID.
        foreach (var kv in boardColorMap)
        {
            if (kv.Value == PEGPiece.PieceType.Unspecified) continue;

            tempCachedInformation.LevelPieces.Add(new LevelPiece { boardHoleID = kv.Key, pieceType = kv.Value });
        }
        tempCachedInformation.HasBeenInitialized = true;
        return tempCachedInformation;
    }
    #endregion

    #region Initialization and Load/Save Region

    #region Preparation Stage
    /// <summary>
    /// Order matters: the placeholders must exist before the generation chain walks them.
    /// </summary>
    private void PrepareDailyLevels()
    {
        _lastDayPlayed.LocalValue = CommonlyUsedStrings.DateTimeNow;
        ResetDailyProgress();
        InitializeAllCachedLevelsAsNull();
        AttemptToGenerateAllDailyLevels();
    }

    private void ResetDailyProgress()
    {
        ResetDailyInformationProgress(_dailyCircleBoard);
        ResetDailyInformationProgress(_dailyDDiamondBoard);
        ResetDailyInformationProgress(_dailyHexagonBoard);
        ResetDailyInformationProgress(_dailyCrossBoard);
    }

    private void ResetDailyInformationProgress(DailyLevelBoardInformation daily)
    {
        StringBuilder boardProgress = new StringBuilder();

        // Writes max+1 'X' characters per board, e.g. 17 for Circle and 32 for Cross.
        for (int i = 0; i < (boardTypeMaxLevelIndexDictionary[daily.dailyLevelBoard.boardType] + 1); i++)
        {
            boardProgress.Append("X");
        }

        daily.dailyLevelBoardProgress.LocalValue = boardProgress.ToString();
    }

    private void AttemptToGenerateAllDailyLevels()
    {
        // The chain runs an empty frame, then Circle, DoubleDiamond, Hexagon and Cross, each
        // waiting on the previous handle, then a save. All of them share the tag, so they can be
        // stopped together.
        var backgroundGenerationHandle = Timing.RunCoroutine(IEGraduallyGenerateLevels(_dailyCircleBoard, 
            Timing.RunCoroutine(IEEmpty(), GENERATING_LEVEL_COROUTINE_TAG)), GENERATING_LEVEL_COROUTINE_TAG);

        backgroundGenerationHandle = Timing.RunCoroutine(IEGraduallyGenerateLevels(_dailyDDiamondBoard, backgroundGenerationHandle), GENERATING_LEVEL_COROUTINE_TAG);

        backgroundGenerationHandle = Timing.RunCoroutine(IEGraduallyGenerateLevels(_dailyHexagonBoard, backgroundGenerationHandle), GENERATING_LEVEL_COROUTINE_TAG);

        backgroundGenerationHandle = Timing.RunCoroutine(IEGraduallyGenerateLevels(_dailyCrossBoard, backgroundGenerationHandle), GENERATING_LEVEL_COROUTINE_TAG);

        Timing.RunCoroutine(SaveWhenDone(backgroundGenerationHandle), GENERATING_LEVEL_COROUTINE_TAG);
    }

    private void InitializeCachedLevelsAsNull(DailyLevelBoardInformation dailyInformation)
    {
        dailyInformation.cachedDailyLevels = new List<CachedDailyLevel>();

        // Adds max+1 placeholder levels with an Undefined board and no pieces. Their
        // HasBeenInitialized is false, so the chain will generate them.
        for (int i = 0; i <= boardTypeMaxLevelIndexDictionary[dailyInformation.dailyLevelBoard.boardType]; i++)
        {
            dailyInformation.cachedDailyLevels.Add(new CachedDailyLevel(Board.BoardType.Undefined, null));
        }
    }

    private void InitializeAllCachedLevelsAsNull()
    {
        InitializeCachedLevelsAsNull(_dailyCircleBoard);
        InitializeCachedLevelsAsNull(_dailyDDiamondBoard);
        InitializeCachedLevelsAsNull(_dailyHexagonBoard);
        InitializeCachedLevelsAsNull(_dailyCrossBoard);
    }
    #endregion

    #region Loading Stage
    private void LoadCachedLevels()
    {
        InitializeAllCachedLevelsAsNull();

        LoadCachedLevelsFromBoard(_dailyCircleBoard);

        LoadCachedLevelsFromBoard(_dailyDDiamondBoard);

        LoadCachedLevelsFromBoard(_dailyHexagonBoard);

        LoadCachedLevelsFromBoard(_dailyCrossBoard);

        AttemptToGenerateAllDailyLevels();
    }

    private void LoadCachedLevelsFromBoard(DailyLevelBoardInformation dailyInformation)
    {
        // Saved format is one entry per level joined by commas, each entry as written by
        // ConvertCachedDailyLevelPieceListToString. The string must hold at least as many entries
        // as the list has slots, or indexing levelInformationDatas fails.
        var levelInformationDatas = dailyInformation.dailyLevels.LocalValue.Split(',');
        for (int i = 0; i < dailyInformation.cachedDailyLevels.Count; i++)
        {
            dailyInformation.cachedDailyLevels[i].LoadLevelInformation(levelInformationDatas[i]);
        }
    }
    #endregion

    #region Saving Stage
    private void SaveCachedLevels()
    {
        SaveCachedLevelsFromBoard(_dailyCircleBoard);

        SaveCachedLevelsFromBoard(_dailyDDiamondBoard);

        SaveCachedLevelsFromBoard(_dailyHexagonBoard);

        SaveCachedLevelsFromBoard(_dailyCrossBoard);

        SakuraVariableManager.Instance.SavePersistentValues();
    }

    private void SaveCachedLevelsFromBoard(DailyLevelBoardInformation dailyInformation)
    {
        // Needs at least one slot. Slot 0 starts the string and each later slot follows a comma,
        // the layout that LoadCachedLevelsFromBoard splits.
        StringBuilder levelInformationDatas = new StringBuilder(dailyInformation.cachedDailyLevels[0].ConvertCachedDailyLevelPieceListToString());
        for (int i = 1; i < dailyInformation.cachedDailyLevels.Count; i++)
        {
            levelInformationDatas.Append(",");
            levelInformationDatas.Append(dailyInformation.cachedDailyLevels[i].ConvertCachedDailyLevelPieceListToString());
        }
        dailyInformation.dailyLevels.LocalValue = levelInformationDatas.ToString();
    }
    #endregion
    #endregion

    #region Public Region
    public CachedDailyLevel GetDailyLevel(Board.BoardType boardType, int levelIndex)
    {
        // Indices above the board's maximum return null; Circle, for example, accepts 0..16.
        if (boardTypeMaxLevelIndexDictionary[boardType] < levelIndex)
        {
            return null;
        }

        var dailyLevel = GetDailyInformation(boardType).cachedDailyLevels[levelIndex];

        if (dailyLevel.HasBeenInitialized)
        {
            return dailyLevel;
        }

        // Stops the background chain before generating here, then restarts it. The restarted
        // coroutines skip the slot just filled and any others already generated.
        Timing.KillCoroutines(GENERATING_LEVEL_COROUTINE_TAG);
        GetDailyInformation(boardType).cachedDailyLevels[levelIndex] = GenerateDailyLevel(boardType, levelIndex);
        AttemptToGenerateAllDailyLevels();
        return GetDailyInformation(boardType).cachedDailyLevels[levelIndex];
    }
    #endregion

    protected override void Start()
    {
        base.Start();

        // Same day rebuilds the levels from the saved strings; a new day resets progress and
        // generates new levels.
        if (LastPlayedOtherDay)
        {
            PrepareDailyLevels();
        }
        else
        {
            LoadCachedLevels();
        }
    }

    /// <summary>
    /// Per-board bundle: the Board whose holes and moves drive generation, the progress and level
    /// save strings, and the in-memory level list rebuilt on each run.
    /// </summary>
    [Serializable]
    public class DailyLevelBoardInformation : CustomBaseClass
    {
        public Board dailyLevelBoard;
        public SakuraString dailyLevelBoardProgress;
        public SakuraString dailyLevels;
        public List<CachedDailyLevel> cachedDailyLevels;
    }
}
