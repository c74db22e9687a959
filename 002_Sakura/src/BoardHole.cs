/*
 * One hole of a peg board, holding the piece in it, an id and the list of precomputed jumps from
 * it. A jump is usable only when its landing hole is empty and the hole jumped over holds a piece,
 * and both Get methods filter on that. Selection is forwarded to GameManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Sakura.Core;
using Sakura.Core.Tools;

public class BoardHole : CustomMonoBehaviour, System.IEquatable<BoardHole>
{
    #region Declarations

    //Runtime variables
    [Header("Runtime-Definable")]
    [ReadOnly]
    public PEGPiece currentPEGPiece;


    // Pre-defined variables
    [Header("Pre-Defined")]
    //Depending on the shape, the structure will change the ID that is given in order to move.
    [Tooltip("Depending on the shape of the board, the id determines its position and the adjascent BoardHoles to it.")]
    public int id;
    

    [HideInInspector]
    public List<PossibleMovement> possibleMovements;

    #endregion


    #region Class Access

    /// <summary>
    /// Returns only the landing holes of usable jumps; GetValidMovements applies the same test but
    /// keeps the whole jump with its middle hole and paths.
    /// </summary>
    public List<BoardHole> GetValidPositions()
    {
        List<BoardHole> holes = new List<BoardHole>();

        foreach (PossibleMovement movement in possibleMovements)
        {
            if(movement.newPosition.currentPEGPiece == null && movement.middleHole.currentPEGPiece != null)
            {
                holes.Add(movement.newPosition);
            }
        }
        return holes;
    }

    public List<PossibleMovement> GetValidMovements()
    {
        List<PossibleMovement> movements = new List<PossibleMovement>();

        foreach (PossibleMovement movement in possibleMovements)
        {
            if (movement.newPosition.currentPEGPiece == null && movement.middleHole.currentPEGPiece != null)
            {
                movements.Add(movement);
            }
        }
        return movements;
    }

    public void SelectThisHole()
    {
        GameManager.Instance.HoleHasBeenSelected(this);
    }

    #endregion

    #region Monobehaviour Functions

    /// <summary>
    /// Equality by id alone, so holes with the same id on different boards are equal; Unity's ==
    /// treats a destroyed hole as null.
    /// </summary>
    public bool Equals(BoardHole other)
    {
        if (other == null)
            return false;

        return this.id == other.id;
    }
    public override string ToString()
    {
        return "[ Class: Board Hole, ID: " + id.ToString() + ", Possible Movements Count: " + possibleMovements.Count + ", Current PEGPiece: " + ((currentPEGPiece != null) ? currentPEGPiece.ToString() : "null") + "]";
    }
    #endregion
}
