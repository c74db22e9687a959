/*
 * Drives the board selection menu's transitions between viewing a board and playing one of its
 * levels. For each board it keeps display pegs that mirror each level's progress character, blue
 * for 'O' and red for 'X', created two frames after Start; locked boards are hidden behind a dummy
 * image. MoveReusuablesIn places the shared buttons and legend around the loaded board and
 * animates them in. MoveReusuablesOut sends them away, then disables them, resets board positions,
 * runs a callback and unlocks interactables. PrepareToExitLevel lifts the level's pieces out and
 * drops the display pegs back in.
 */
using System.Collections.Generic;
using Sakura.Core;
using MovementEffects;
using Sakura.Core.Tools;
using Sakura.Core.UI;
using UnityEngine;

public class MenuBoardSelection : Singleton<MenuBoardSelection>
{
    #region Definitions

    #region Pre-Defined

    [Header("Pre-Defined")]
    public MenuBoardSelectionSO settings;

    [SerializeField]
    SakuraInt _selectedLevelIndex;

    [Header("Pre-Defined (Reusuable)")]
    [SerializeField]
    Canvas _reusuableCancelSelectionCanvas;
    [SerializeField]
    ButtonMoveToSettings _reusuableMoveToSettingsButton;
    [SerializeField]
    ButtonBackToBoardSelectionMenu _backToBoardSelection;
    [SerializeField]
    ImageLevelSelectLegend _levelsClearedLegend;
    [SerializeField]
    ButtonLevelSwitch _previousLevelButton;
    [SerializeField]
    ButtonLevelSwitch _nextLevelButton;

    [SerializeField]
    [HideInInspector]
    List<BoardInformation> _boardInformation;

    #endregion

    #region Runtime Definable

    [Header("Runtime Definable")]
    [ReadOnly]
    public ButtonSelectBoard currentlySelectedBoard;

    [ReadOnly]
    public NewCameraPosition loadedBoardCameraPosition;

    #endregion

    #endregion

    public void GoBack()
    {
        _backToBoardSelection.GoBack();
    }

    public void GoBackButDontMove()
    {
        _backToBoardSelection.GoBackButDontMove();
    }

    public void PrepareToPlayALevel()
    {
        // The target is the legend's current position shifted by the start offset, which by
        // default is 5 units up for top icons and 5 units down for bottom icons; for example, a
        // top legend at (0,3,0) is sent toward (0,8,0).
        var pos = _levelsClearedLegend.transform.position + (_levelsClearedLegend.isTopIcon ? settings.initialOffsetTopIconsPosition : settings.initialOffsetBottonIcons);
        var offset = (_levelsClearedLegend.isTopIcon) ? settings.topIconsPositionOffset : settings.bottomIconsPositionOffset;

        _levelsClearedLegend.MoveTo(pos, settings.initialMovementTime, offset, settings.offsetCorrectionTime);

        GameManager.Instance.loadedLevelBoard.AnimButtonIntro();

        // The back button reads this flag; PrepareToExitLevel sets it back to false.
        _backToBoardSelection.insideALevel = true;
    }

    private IEnumerator<float> EDisableUndoRedoButtons()
    {
        // Waits for the loaded board's button outro to finish before hiding the undo/redo canvas.
        yield return Timing.WaitForSeconds(GameManager.Instance.loadedLevelBoard.AnimButtonOutroAnimationTime);
        GameManager.Instance.loadedLevelBoard.undoRedoCanvas.enabled = false;
    }

    /// <summary>
    /// On exit, the legend returns to its board offset, the board buttons play their outro and the
    /// level numbers fade back in. The selection is set to -1, pieces on holes and in the discard
    /// pile lift out, the display pegs drop in, and the movement request is reset.
    /// </summary>
    public void PrepareToExitLevel()
    {
        var boardPos = GameManager.Instance.loadedLevelBoard.gameObject.transform.position;

        _levelsClearedLegend.MoveTo(boardPos + GameManager.Instance.loadedLevelBoard.levelsClearedLegendOffsetPosition);

        GameManager.Instance.loadedLevelBoard.AnimButtonOutro();
        Timing.RunCoroutine(EDisableUndoRedoButtons());
        GameManager.Instance.loadedLevelBoard.levelNumbersHandler.ShowLevelNumbers();

        _backToBoardSelection.insideALevel = false;

        _selectedLevelIndex.LocalValue = -1;

        foreach (var boardHole in GameManager.Instance.loadedLevelBoard.boardHoles)
        {
            var levelPiece = boardHole.currentPEGPiece;
            if (levelPiece != null)
            {
                levelPiece.PieceGoOutAnimation();
                Timing.RunCoroutine(EMoveLevelPiecesOut(levelPiece));
            }
        }
        // Null entries in the discard pile are skipped.
        foreach (var discardedPiece in DiscardPileManager.Instance.discardedPieces)
        {
            if (discardedPiece != null)
            {
                Timing.RunCoroutine(EMoveLevelPiecesOut(discardedPiece));
            }
        }

        Timing.RunCoroutine(EMoveLevelPieceIn());

        MovementManager.Instance.ResetRequest();
    }

    /// <summary>
    /// Because the coroutine's first step runs up to its only yield, all pegs are placed and
    /// ExitLevel is called in the frame it starts. The coroutine then waits one more frame.
    /// </summary>
    public IEnumerator<float> EMoveLevelPieceIn(bool ignoreExitLevel = false, Board toUse = null)
    {
        // When toUse is null, the currently loaded board's information is used; the pegs are read
        // by hole index, so the entry at i goes to hole i.
        var toLoad = GetCurrentlyLoadedBoardInformation(toUse).spawnedPEGPieces;
        var boardHoles = GameManager.Instance.loadedLevelBoard.boardHoles;
        for (int i = 0; i < toLoad.Count; i++)
        {
            var pos = boardHoles[i].transform.position;

            var piece = toLoad[i];
            // Each peg starts 10 units above its hole and then drops into place.
            piece.transform.position = pos + new Vector3(0f, 10f, 0f);
            piece.gameObject.SetActive(true);
            // Only the final index is flagged, and that peg unlocks interactables when it lands.
            Timing.RunCoroutine(EMoveLevelSelectionPiecesIn(piece, pos, i == toLoad.Count - 1));
        }


        // Callers that pass true get the pegs animated in without re-enabling the selection canvas
        // or leaving the level.
        if (!ignoreExitLevel)
        {
            currentlySelectedBoard.EnableLevelSelectionCanvas();
            GameManager.Instance.ExitLevel();
        }


        yield return Timing.WaitForOneFrame;
    }

    /// <summary>
    /// The steps are: play the go-out animation, wait goOutWaitTime, rise 10 units over
    /// LevelOutroMoveTime, deselect and clean the piece, shift it away, wait goOutWaitTime plus 0.5
    /// seconds, then deactivate it.
    /// </summary>
    private IEnumerator<float> EMoveLevelPiecesOut(PEGPiece toMoveOut)
    {
        toMoveOut.PieceGoOutAnimation();

        yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.goOutWaitTime);

        float elapsedTime = 0f;
        Vector3 startingPos = toMoveOut.gameObject.transform.position;
        Vector3 targetPos = startingPos + new Vector3(0f, 10f, 0f);

        float movementTime = PEGPieceManager.Instance.settings.LevelOutroMoveTime;

        while (elapsedTime < movementTime)
        {
            // Worked example: with a move time of 0.5 and elapsed time 0.25, the piece is halfway,
            // 5 units above its start.
            toMoveOut.gameObject.transform.position = Vector3.Lerp(startingPos, targetPos, elapsedTime / movementTime);

            elapsedTime += Time.deltaTime;

            yield return Timing.WaitForOneFrame;
        }

        toMoveOut.PieceWasDeselected();

        toMoveOut.CleanPiece();

        // Moves the piece 50 units on every axis before it is deactivated after the final wait.
        toMoveOut.transform.position += Vector3.one * 50f;

        yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.goOutWaitTime + 0.5f);

        toMoveOut.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the same wait and move time as EMoveLevelPiecesOut, but moves from the spawn height
    /// down to the hole.
    /// </summary>
    private IEnumerator<float> EMoveLevelSelectionPiecesIn(DisplayPEGPiece toMoveIn, Vector3 targetPos, bool isLastPiece)
    {
        toMoveIn.PieceGoOutAnimation();

        yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.goOutWaitTime);

        float elapsedTime = 0f;
        Vector3 startingPos = toMoveIn.gameObject.transform.position;

        float movementTime = PEGPieceManager.Instance.settings.LevelOutroMoveTime;

        while (elapsedTime < movementTime)
        {
            toMoveIn.gameObject.transform.position = Vector3.Lerp(startingPos, targetPos, elapsedTime / movementTime);

            elapsedTime += Time.deltaTime;

            yield return Timing.WaitForOneFrame;
        }

        // The lerp stops short of a factor of 1, so the final position is set exactly here.
        toMoveIn.gameObject.transform.position = targetPos;

        toMoveIn.PieceWasDeselected();

        // Only the peg flagged as last unlocks interactables; every peg shares the same wait and
        // move time.
        if (isLastPiece)
            UIHelper.Instance.areInteractablesLocked.LocalValue = false;
    }

    /// <summary>
    /// Searches the list in order and returns the first entry whose board is this reference, or
    /// null when none matches.
    /// </summary>
    public BoardInformation GetBoardInformation(Board reference)
    {
        foreach (var information in _boardInformation)
        {
            if (information.board == reference)
            {
                return information;
            }
        }

        return null;
    }

    public BoardInformation GetCurrentlyLoadedBoardInformation(Board toLoad = null)
    {
        // A null argument falls back to the board that GameManager has loaded.
        Board loaded = (toLoad != null) ? toLoad : GameManager.Instance.loadedLevelBoard;

        foreach (var information in _boardInformation)
        {
            if (information.board == loaded)
            {
                return information;
            }
        }

        return null;
    }

    public void MoveReusuablesIn()
    {
        // The order matters: elements are first placed at their offset start spots, then shown,
        // then sent to their final spots, so each one animates in from off its target.
        PrepareElements();
        EnableReusuableButtons();
        RunIntroAnimations();

        Board loaded = GameManager.Instance.loadedLevelBoard;

        var pos = loaded.gameObject.transform.position;
        _reusuableCancelSelectionCanvas.gameObject.transform.position = pos;

        // The next button sits nextPreviousButtonXOffset to the right and the previous button the
        // same distance to the left. Both are raised by the button Y offset plus boardImageOffset;
        // for example, an X offset of 3 puts them at x+3 and x-3.
        _nextLevelButton.transform.position = loaded.transform.position.GetOffsettedValue(
                                                    x: loaded.nextPreviousButtonXOffset,
                                                    y: loaded.nextPreviousButtonYOffset + loaded.boardImageOffset);
        _previousLevelButton.transform.position = loaded.transform.position.GetOffsettedValue(
                                                    x: -loaded.nextPreviousButtonXOffset,
                                                    y: loaded.nextPreviousButtonYOffset + loaded.boardImageOffset);
    }

    /// <summary>
    /// Each element is sent from where it stands to its position plus the start offset, the reverse
    /// of the intro, using the same overshoot settings.
    /// </summary>
    public void MoveReusuablesOut(System.Action onSequenceEnd)
    {
        Vector3 basePosition_SettingsButton = _reusuableMoveToSettingsButton.transform.position + (_reusuableMoveToSettingsButton.isTopIcon ? settings.initialOffsetTopIconsPosition : settings.initialOffsetBottonIcons);
        Vector3 basePosition_BackButton = _backToBoardSelection.transform.position + (_backToBoardSelection.isTopIcon ? settings.initialOffsetTopIconsPosition : settings.initialOffsetBottonIcons);
        Vector3 basePosition_Legend = _levelsClearedLegend.transform.position + (_levelsClearedLegend.isTopIcon ? settings.initialOffsetTopIconsPosition : settings.initialOffsetBottonIcons);

        Vector3 offsetType_SettingsButton = _reusuableMoveToSettingsButton.isTopIcon ? settings.topIconsPositionOffset : settings.bottomIconsPositionOffset;
        Vector3 offsetType_BackButton = _backToBoardSelection.isTopIcon ? settings.topIconsPositionOffset : settings.bottomIconsPositionOffset;
        Vector3 offsetType_Legend = _levelsClearedLegend.isTopIcon ? settings.topIconsPositionOffset : settings.bottomIconsPositionOffset;

        _reusuableMoveToSettingsButton.MoveTo(basePosition_SettingsButton, settings.initialMovementTime, offsetType_SettingsButton, settings.offsetCorrectionTime);
        _backToBoardSelection.MoveTo(basePosition_BackButton, settings.initialMovementTime, offsetType_BackButton, settings.offsetCorrectionTime);
        _levelsClearedLegend.MoveTo(basePosition_Legend, settings.initialMovementTime, offsetType_Legend, settings.offsetCorrectionTime);

        // Only the settings button's animation is polled; once it stops, all reusable elements are
        // disabled.
        var toWait = Timing.RunCoroutine(EWaitForPiecesToMoveOut());

        Timing.RunCoroutine(EResetBoardPositions(toWait, onSequenceEnd));
    }

    IEnumerator<float> EWaitForPiecesToMoveOut()
    {
        while (_reusuableMoveToSettingsButton.IsAnimationPlaying)
        {
            yield return Timing.WaitForOneFrame;
        }

        DisableReusuables();
    }

    IEnumerator<float> EResetBoardPositions(MovementEffects.CoroutineHandle toWait, System.Action onSequenceEnd)
    {
        // Waits for EWaitForPiecesToMoveOut to finish, so board positions reset only after the
        // reusable elements are disabled.
        yield return Timing.WaitUntilDone(toWait);

        currentlySelectedBoard.ResetBoardPositions();
        // One frame passes after the reset before the callback runs and interactables are
        // unlocked.
        yield return Timing.WaitForOneFrame;

        onSequenceEnd.Invoke();

        UIHelper.Instance.areInteractablesLocked.LocalValue = false;

        currentlySelectedBoard = null;
    }

    void DisableReusuables()
    {
        _reusuableCancelSelectionCanvas.enabled = false;

        _reusuableMoveToSettingsButton.gameObject.SetActive(false);
        _backToBoardSelection.gameObject.SetActive(false);
        _levelsClearedLegend.gameObject.SetActive(false);
    }

    void PrepareElements()
    {
        var boardPos = GameManager.Instance.loadedLevelBoard.gameObject.transform.position;

        // Start position = board position + this board's element offset + start offset;
        // RunIntroAnimations targets the same spot without the start offset, so a top icon starts
        // 5 units above its final position by default.
        _reusuableMoveToSettingsButton.gameObject.transform.position = boardPos + GameManager.Instance.loadedLevelBoard.settingsButtonOffsetPosition + (_reusuableMoveToSettingsButton.isTopIcon ? settings.initialOffsetTopIconsPosition : settings.initialOffsetBottonIcons);
        _backToBoardSelection.gameObject.transform.position = boardPos + GameManager.Instance.loadedLevelBoard.goBackButtonOffsetPosition + (_backToBoardSelection.isTopIcon ? settings.initialOffsetTopIconsPosition : settings.initialOffsetBottonIcons);
        _levelsClearedLegend.gameObject.transform.position = boardPos + GameManager.Instance.loadedLevelBoard.levelsClearedLegendOffsetPosition + (_levelsClearedLegend.isTopIcon ? settings.initialOffsetTopIconsPosition : settings.initialOffsetBottonIcons);
    }

    void RunIntroAnimations()
    {
        var boardPos = GameManager.Instance.loadedLevelBoard.gameObject.transform.position;

        _reusuableMoveToSettingsButton.MoveTo(boardPos + GameManager.Instance.loadedLevelBoard.settingsButtonOffsetPosition);
        _backToBoardSelection.MoveTo(boardPos + GameManager.Instance.loadedLevelBoard.goBackButtonOffsetPosition);
        _levelsClearedLegend.MoveTo(boardPos + GameManager.Instance.loadedLevelBoard.levelsClearedLegendOffsetPosition);
    }

    void EnableReusuableButtons()
    {
        _reusuableCancelSelectionCanvas.enabled = true;

        _reusuableMoveToSettingsButton.gameObject.SetActive(true);
        _backToBoardSelection.gameObject.SetActive(true);
        _levelsClearedLegend.gameObject.SetActive(true);
    }

    public void SetInitialPEGPieces()
    {
        foreach (var info in _boardInformation)
        {
            SetBoardInitialClearedLevels(info);
        }
    }

    /// <summary>
    /// Reads one progress character per hole, so the string must be at least as long as the hole
    /// count. 'O' spawns a blue peg and 'X' a red one, keyed by hole index, and any other character
    /// spawns nothing.
    /// </summary>
    void SetBoardInitialClearedLevels(BoardInformation toUpdate)
    {
        for (int i = 0; i < toUpdate.board.boardHoles.Count; i++)
        {
            switch (toUpdate.boardLevelClearProgress.LocalValue[i])
            {
                case 'O':
                    toUpdate.spawnedPEGPieces.Add(
                        i,
                        ObjectPools.Instance.displayBluePEGPieceObjectPool.Spawn(toUpdate.board.boardHoles[i].gameObject.transform.position, Quaternion.identity, toUpdate.board.transform, true).GetComponent<DisplayPEGPiece>()
                    );
                    break;
                case 'X':
                    toUpdate.spawnedPEGPieces.Add(
                        i,
                        ObjectPools.Instance.displayRedPEGPieceObjectPool.Spawn(toUpdate.board.boardHoles[i].gameObject.transform.position, Quaternion.identity, toUpdate.board.transform, true).GetComponent<DisplayPEGPiece>()
                    );
                    break;
                default:
                    break;
            }
        }

        // When the board's prerequisite is false, its pegs and the board are hidden. The board's
        // position is stored, and a dummy image is created there, raised by boardImageOffset.
        if (!toUpdate.preRequisiteToBeEnabled.LocalValue)
        {
            foreach (var piece in toUpdate.spawnedPEGPieces)
            {
                piece.Value.gameObject.SetActive(false);
            }

            toUpdate.boardInitialPosition = toUpdate.board.transform.position;
            toUpdate.board.gameObject.SetActive(false);

            toUpdate.spawnedDummyImage = Instantiate(toUpdate.dummyPrefab, toUpdate.boardInitialPosition.GetOffsettedValue(0f, toUpdate.board.boardImageOffset), Quaternion.identity);
        }
    }

    /// <summary>
    /// Every hole must already have a peg; any character other than 'O' counts as red here. A peg
    /// whose color no longer matches is despawned and replaced.
    /// </summary>
    void UpdateBoardClearedLevels(BoardInformation toUpdate)
    {
        for (int i = 0; i < toUpdate.board.boardHoles.Count; i++)
        {
            var pieceInMenu = toUpdate.spawnedPEGPieces[i];
            PEGPiece.PieceType newType = (toUpdate.boardLevelClearProgress.LocalValue[i].Equals('O')) ? PEGPiece.PieceType.Blue : PEGPiece.PieceType.Red;

            if (newType != pieceInMenu.pieceType)
            {
                pieceInMenu.Despawn();

                // The pool is chosen from the old type, red going to blue and otherwise to red,
                // which gives the new type because the two types differ.
                toUpdate.spawnedPEGPieces[i] = (pieceInMenu.pieceType == PEGPiece.PieceType.Red ? ObjectPools.Instance.displayBluePEGPieceObjectPool : ObjectPools.Instance.displayRedPEGPieceObjectPool).Spawn(
                    toUpdate.board.boardHoles[i].gameObject.transform.position, Quaternion.identity, toUpdate.board.transform, false).GetComponent<DisplayPEGPiece>();
            }
        }
    }

    public void UpdateClearedLevels()
    {
        foreach (var info in _boardInformation)
        {
            UpdateBoardClearedLevels(info);
        }
    }

    void Awake()
    {
        loadedBoardCameraPosition = new NewCameraPosition(Vector3.zero, 1f);
    }

    protected override void Start()
    {
        base.Start();

        Timing.RunCoroutine(ELateStart());
    }

    IEnumerator<float> ELateStart()
    {
        yield return Timing.WaitForOneFrame; //Waits for awake
        yield return Timing.WaitForOneFrame; //Waits for the settings to init;

        // Pegs must exist before UpdateClearedLevels runs, because that method indexes a peg for
        // every hole.
        SetInitialPEGPieces();

        DisableReusuables();

        UpdateClearedLevels();
    }
}
