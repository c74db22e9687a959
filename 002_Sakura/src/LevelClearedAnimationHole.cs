/*
 * Serializable pair of a board hole and a piece type, one entry of LevelClearedAnimationLine.
 */
using System;
using UnityEngine;
using Sakura.Core;

[Serializable]
public class LevelClearedAnimationHole
{
    public BoardHole boardHole;
    public PEGPiece.PieceType pieceType;
}
