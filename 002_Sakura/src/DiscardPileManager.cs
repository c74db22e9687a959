/*
 * Keeps discarded pieces on a stack and lays them out evenly along a line starting at farLeft,
 * spaced by the farLeft-to-farRight distance. DiscardRequest pushes a piece and numbers it, and
 * UpdateDiscardPositions respaces each piece for the new count. RestoreLastDiscardedPieceLocally
 * takes back only the top piece, and ResetDiscardPile empties the stack. The stack is created in
 * Awake.
 */
using System.Collections.Generic;
using Sakura.Core;
using UnityEngine;

public class DiscardPileManager : Singleton<DiscardPileManager>
{
    public Transform farLeft;
    public Transform farRight;
    public Stack<PEGPiece> discardedPieces;
    private Vector2 DiscardDimensions { get { return new Vector2(Mathf.Abs(farLeft.position.x - farRight.position.x), Mathf.Abs(farLeft.position.y - farRight.position.y)); } }

    public List<PEGPiece> ResetDiscardPile(bool ignoreAnimations = false)
    {
        var returnable = new List<PEGPiece>();

		// Pops from the top, so the list comes back newest first, and each piece's ID is reset to
		// -1.
		while (discardedPieces.Count > 0) {
			PEGPiece piece = discardedPieces.Pop ();

            returnable.Add(piece);

            if (!ignoreAnimations)
            {
                piece.AnimResetPosition();
            }

			piece.SetBackToBoardLayer ();
			piece.discardID = -1;
		}

        return returnable;
	}

    /// <summary>
    /// Slot x = farLeft.x + width/(n+1)*index, with y fixed at farLeft.y. For example, width 6 with
    /// 2 pieces puts IDs 1 and 2 at +2 and +4, leaving both ends free.
    /// </summary>
    public Vector2 GetDiscardPosition(int numberOfElements, int index)
    {
        return new Vector2(farLeft.position.x + (DiscardDimensions.x / (numberOfElements + 1)) * (index), farLeft.position.y);
    }

	public Vector3 DiscardRequest (PEGPiece toDiscard) {
		Singleton<GameManager>.Instance.lastDiscarded = null;
		// A repeat request for the piece already on top isn't pushed again, and that piece keeps
		// the top ID, equal to the count.
		if (discardedPieces.Count == 0 || !toDiscard.Equals (discardedPieces.Peek ())) {
			discardedPieces.Push (toDiscard);
		}
		toDiscard.discardID = discardedPieces.Count;

        return GetDiscardPosition(discardedPieces.Count, discardedPieces.Count);
	}

	public void UpdateDiscardPositions (bool updateImmediately = false) {
		foreach (PEGPiece piece in discardedPieces) {
            piece.UpdateDiscardPosition(GetDiscardPosition(discardedPieces.Count, piece.discardID), updateImmediately);
		}
	}

    public void RestoreLastDiscardedPieceLocally(PEGPiece toCheck)
    {
        if (discardedPieces.Count == 0 || !discardedPieces.Peek().Equals(toCheck))
        {
            return;
        }

        discardedPieces.Pop();
        UpdateDiscardPositions();
    }

    public void Init()
    {
        discardedPieces = new Stack<PEGPiece>();
    }

    public void Awake()
    {
        Init();
    }
}
