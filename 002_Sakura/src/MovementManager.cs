/*
 * Holds undo and redo stacks of Move objects for the board. AddToUndo records each player jump and
 * empties the redo stack. UndoRequest and RedoRequest shift the top Move to the other stack and
 * let it replay itself, and ResetRequest empties both stacks. After every stack change, both sizes
 * are copied into SakuraInt values. The in-flight undo/redo Move and its coroutine handle are
 * stored here, but Move reads and replaces them.
 */
using System;
using System.Collections.Generic;
using Sakura.Core;
using Sakura.Core.Tools;
using UnityEngine;
using MovementEffects;

public class MovementManager : Singleton<MovementManager>
{
    /// <summary>
    /// Coroutine tag. Killing by this tag before each start leaves at most one pending auto-select.
    /// </summary>
    public const string ATTEMPT_TO_AUTO_SELECT_LAST_PIECE = "MovementManager_AUTO_SELECT";

    public CoroutineHandle currentUndoRedoAction;
    public Move currentUndoRedoMove;

    [Header("Runtime Definable")]
    [ReadOnly]
    public BoardHole lastMovedPiecePosition;

    [Header("Pre-Defined")]
    [SerializeField]
    private SakuraInt _redoMovementsCount;
    [SerializeField]
    private SakuraInt _undoMovementsCount;
    [SerializeField]
    private SakuraBool _autoSelectLastPiece;

    /// <summary>
    /// Both stacks are created in Awake, so every stack-using member must run after it.
    /// </summary>
    private Stack<Move> _undoableMoves;
    private Stack<Move> _redoableMoves;

    private void UpdateMovementCounts()
    {
        _redoMovementsCount.LocalValue = _redoableMoves.Count;
        _undoMovementsCount.LocalValue = _undoableMoves.Count;
    }

    public bool CanUndo
    {
        get { return _undoableMoves.Count > 0; }
    }

    public bool CanRedo
    {
        get { return _redoableMoves.Count > 0; }
    }

    /// <summary>
    /// Reset is offered exactly when there is a move to undo.
    /// </summary>
    public bool CanReset
    {
        get { return CanUndo; }
    }

    public void UndoRequest()
    {
        bool deselectPiece = true;
        // The selection is kept only when the selected hole holds the very piece the undo will
        // move; any other selection is cleared. The selected-hole reference is reset in every
        // case, even when the stack is empty.
        if (Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected != null
            && Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected.currentPEGPiece != null
            && CanUndo)
        {
            deselectPiece = !_undoableMoves.Peek().movedPiece.Equals(Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected.currentPEGPiece);
        }
        Singleton<GameManager>.Instance.ClearSelectionData(deselectPiece);
        Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected = null;

        if (_undoableMoves.Count <= 0)
        {
            return;
        }

        Move move = _undoableMoves.Pop();
        UpdateMovementCounts();
        if (move != null)
        {
            // The move is pushed onto the redo stack before it replays, so the stack counts are
            // already updated when the animation starts.
            _redoableMoves.Push(move);
            UpdateMovementCounts();

            move.UndoMovement();
        }
    }

    public void RedoRequest()
    {
        bool deselectPiece = true;
        if (Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected != null
            && Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected.currentPEGPiece != null
            && CanRedo)
        {
            deselectPiece = !_redoableMoves.Peek().movedPiece.Equals(Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected.currentPEGPiece);
        }
        Singleton<GameManager>.Instance.ClearSelectionData(deselectPiece);
        Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected = null;

        if (_redoableMoves.Count <= 0)
        {
            return;
        }

        Move move = _redoableMoves.Pop();
        UpdateMovementCounts();
        if (move != null)
        {
            _undoableMoves.Push(move);
            UpdateMovementCounts();

            move.RedoMovement();
        }
    }

    public void AddToUndo(PossibleMovement movementUsed, BoardHole initialPosition)
    {
        // Any new jump invalidates the redo history.
        _redoableMoves.Clear();
        UpdateMovementCounts();

        lastMovedPiecePosition = movementUsed.newPosition;
        AttemptToSelectLastPieceUsed();

        // A jump whose path equals the top move's inverse path reverses that move. For example,
        // moving a piece from A to C and then back to A pops the first record instead of pushing a
        // second, leaving the stack as it was.
        if (CanUndo && _undoableMoves.Peek().inversePath == movementUsed.pathToNewPosition)
        {
            _undoableMoves.Pop();
            UpdateMovementCounts();
            return;
        }

        // The pieces are read from the holes, so this must be called before the board updates them
        // for the jump: the initial hole must still hold the mover, and the middle hole the jumped
        // piece.
        Move move = new Move
        {
            initialPosition = initialPosition,
            jumpedPosition = movementUsed.middleHole,
            finalPosition = movementUsed.newPosition,
            movedPiece = initialPosition.currentPEGPiece,
            jumpedPiece = movementUsed.middleHole.currentPEGPiece,
            pathTaken = movementUsed.pathToNewPosition,
            inversePath = movementUsed.inversePathToNewPosition
        };

        _undoableMoves.Push(move);

        if (Singleton<GameManager>.Instance.isBroDuckLevel && move.movedPiece.pieceType == PEGPiece.PieceType.Red)
        {
            Singleton<GameManager>.Instance.redPiecesMoved++;
        }

        UpdateMovementCounts();
    }

    public void AttemptToSelectLastPieceUsed()
    {
        Timing.KillCoroutines(ATTEMPT_TO_AUTO_SELECT_LAST_PIECE);
        Timing.RunCoroutine(IEAttemptToSelectLastUsedPiece(), ATTEMPT_TO_AUTO_SELECT_LAST_PIECE);
    }

    private IEnumerator<float> IEAttemptToSelectLastUsedPiece()
    {
        // With auto-select off, nothing happens. Otherwise it waits two frames, then waits until
        // no piece is moving. It selects the last landing hole only if that hole still holds a
        // piece with at least one jump available: an occupied middle hole and an empty hole
        // beyond.
        if (!_autoSelectLastPiece.LocalValue)
        {
            yield break;
        }

        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitForOneFrame;

        while (Singleton<GameManager>.Instance.IsAPieceMoving)
        {
            yield return Timing.WaitForOneFrame;
        }

        foreach (PossibleMovement lastMovedPiecePossibleMovement in lastMovedPiecePosition.possibleMovements)
        {
            if (lastMovedPiecePossibleMovement.middleHole.currentPEGPiece != null
                && lastMovedPiecePossibleMovement.newPosition.currentPEGPiece == null
                && lastMovedPiecePosition.currentPEGPiece != null)
            {
                lastMovedPiecePosition.SelectThisHole();
                break;
            }
        }
    }

    public void ResetRequest()
    {
        _undoableMoves.Clear();
        _redoableMoves.Clear();
        Singleton<GameManager>.Instance.redPiecesMoved = 0;

        Timing.KillCoroutines(ATTEMPT_TO_AUTO_SELECT_LAST_PIECE);

        UpdateMovementCounts();
    }

    private void Init()
    {
        _undoableMoves = new Stack<Move>();
        _redoableMoves = new Stack<Move>();
    }

    private void Awake()
    {
        Init();
    }
}
