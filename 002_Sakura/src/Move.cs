/*
 * A Move records one jump: the piece that went from initialPosition over jumpedPosition into
 * finalPosition, the piece it jumped, and the forward and inverse Bezier paths. MovementManager
 * creates Moves and calls UndoMovement or RedoMovement. Each of these first sets hole occupancy at
 * once, then animates. One undo/redo move at a time is tracked in
 * MovementManager.currentUndoRedoMove, and a new request first snaps that one to its end state, so
 * the new animation does not begin while the earlier pieces are mid-path.
 */
using System.Collections.Generic;
using Sakura.Core;
using UnityEngine;
using CydaLin.Paths;
using MovementEffects;

public class Move : CustomBaseClass
{
    private static string REDO_UNDO_MOVE_TAG = "REDO_UNDO_TAG";

    public BoardHole initialPosition;
    public BoardHole jumpedPosition;
    public BoardHole finalPosition;
    public PEGPiece movedPiece;
    public PEGPiece jumpedPiece;
    public BezierPath pathTaken;
    public BezierPath inversePath;

    /// <summary>
    /// Finishes this move without waiting, along the inverse path for an undo or the forward path
    /// otherwise. It then clears the manager's in-flight move so a later request does not snap it a
    /// second time.
    /// </summary>
    public void ApplyMoveImmediately(bool isUndo)
    {
        movedPiece.MovePieceToNewHole(isUndo ? inversePath : pathTaken, jumpedPiece, true, true, isUndo, this);
        Singleton<MovementManager>.Instance.currentUndoRedoMove = null;
    }

    public void UndoMovement()
    {
        UndoMovementLogically();

        if (Singleton<MovementManager>.Instance.currentUndoRedoMove != null)
        {
            // Stops a running undo coroutine. The in-flight move's pieces are then set back to
            // where that undo started, with the jumped piece in its hole and the mover on
            // finalPosition, and its undo is replayed immediately.
            Timing.KillCoroutines(Singleton<MovementManager>.Instance.currentUndoRedoAction);

            jumpedPiece.isMoving = false;
            Singleton<MovementManager>.Instance.currentUndoRedoMove.jumpedPiece.OnDisableFlagCleaning();
            Singleton<MovementManager>.Instance.currentUndoRedoMove.jumpedPiece.transform.position = Singleton<MovementManager>.Instance.currentUndoRedoMove.jumpedPosition.transform.position;

            Singleton<MovementManager>.Instance.currentUndoRedoMove.movedPiece.OnDisableFlagCleaning();
            Singleton<MovementManager>.Instance.currentUndoRedoMove.movedPiece.transform.position = Singleton<MovementManager>.Instance.currentUndoRedoMove.finalPosition.transform.position;

            Singleton<MovementManager>.Instance.currentUndoRedoMove.ApplyMoveImmediately(isUndo: true);
        }

        jumpedPiece.transform.position = jumpedPosition.transform.position;

        Singleton<MovementManager>.Instance.AttemptToSelectLastPieceUsed();
        Singleton<MovementManager>.Instance.currentUndoRedoMove = this;
        Singleton<MovementManager>.Instance.lastMovedPiecePosition = initialPosition;
        // Only the undo animation runs as a tagged coroutine whose handle is kept; RedoMovement
        // animates with a direct call instead.
        Singleton<MovementManager>.Instance.currentUndoRedoAction = Timing.RunCoroutine(EUndoMovement(), REDO_UNDO_MOVE_TAG);
    }

    private IEnumerator<float> EUndoMovement()
    {
        // Same rule as in UndoMovementLogically: only a jumped piece of the mover's type is
        // brought back from the discard pile. The mover waits the discard-to-board time (0.7 s by
        // default, scaled by animation speed) before it travels back.
        if (jumpedPiece.pieceType == movedPiece.pieceType)
        {
            jumpedPiece.isMoving = true;
            jumpedPiece.MovePieceFromDiscardPileToPosition(jumpedPosition.transform.position, jumpedPiece);
            yield return Timing.WaitForSeconds(Singleton<PEGPieceManager>.Instance.settings.FromDiscardToBoardMoveTime);
            jumpedPiece.isMoving = false;
        }

        movedPiece.MovePieceToNewHole(inversePath, jumpedPiece, true, isUndo: false);
        yield return Timing.WaitForOneFrame;
    }

    private void UndoMovementLogically()
    {
        initialPosition.currentPEGPiece = movedPiece;
        finalPosition.currentPEGPiece = null;

        // On these levels the red move counter falls by one here and rises by one in
        // RedoMovementLocally and AddToUndo, so undo and redo keep it in step.
        if (Singleton<GameManager>.Instance.isBroDuckLevel && movedPiece.pieceType == PEGPiece.PieceType.Red)
        {
            Singleton<GameManager>.Instance.redPiecesMoved--;
        }

        if (jumpedPiece.pieceType == movedPiece.pieceType)
        {
            jumpedPosition.currentPEGPiece = jumpedPiece;
        }
    }

    public void RedoMovement()
    {
        RedoMovementLocally();

        if (Singleton<MovementManager>.Instance.currentUndoRedoMove != null)
        {
            Singleton<MovementManager>.Instance.currentUndoRedoMove.jumpedPiece.OnDisableFlagCleaning();
            Singleton<MovementManager>.Instance.currentUndoRedoMove.jumpedPiece.transform.position = Singleton<MovementManager>.Instance.currentUndoRedoMove.jumpedPosition.transform.position;

            Singleton<MovementManager>.Instance.currentUndoRedoMove.movedPiece.OnDisableFlagCleaning();
            // Unlike in UndoMovement, the interrupted move's mover goes to its initialPosition,
            // because ApplyMoveImmediately below replays that move forward.
            Singleton<MovementManager>.Instance.currentUndoRedoMove.movedPiece.transform.position = Singleton<MovementManager>.Instance.currentUndoRedoMove.initialPosition.transform.position;

            Timing.KillCoroutines(Singleton<MovementManager>.Instance.currentUndoRedoAction);
            Singleton<MovementManager>.Instance.currentUndoRedoMove.ApplyMoveImmediately(isUndo: false);
        }

        jumpedPiece.transform.position = jumpedPosition.transform.position;

        Singleton<MovementManager>.Instance.AttemptToSelectLastPieceUsed();
        Singleton<MovementManager>.Instance.currentUndoRedoMove = this;
        Singleton<MovementManager>.Instance.lastMovedPiecePosition = finalPosition;
        movedPiece.MovePieceToNewHole(pathTaken, jumpedPiece, moveImmediately: false, isUndo: false);
    }

    private void RedoMovementLocally()
    {
        finalPosition.currentPEGPiece = movedPiece;
        initialPosition.currentPEGPiece = null;

        if (Singleton<GameManager>.Instance.isBroDuckLevel && movedPiece.pieceType == PEGPiece.PieceType.Red)
        {
            Singleton<GameManager>.Instance.redPiecesMoved++;
        }

        if (jumpedPiece.pieceType == movedPiece.pieceType)
        {
            jumpedPosition.currentPEGPiece = null;
        }
    }
}
