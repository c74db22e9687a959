/*
 * Holds one daily level as a board type and a list of coloured pieces, and turns it to and from a
 * compact text form for saving. The form is the board name followed by one dot-separated token per
 * piece, a colour letter then a hole ID, e.g. "Hexagon.R3.B17". LoadLevelInformation parses that
 * form, or resets to an empty, uninitialized level when given UNINITIALIZED_DAILY_LEVEL.
 * ConvertCachedDailyLevelPieceListToString writes the form from the current board and pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sakura.Core;

public class CachedDailyLevel : CustomBaseClass, ILevel
{
    public const string UNINITIALIZED_DAILY_LEVEL = "I";

    /// <summary>
    /// Backs HasBeenInitialized. Its default, false, marks a placeholder that still has to be
    /// generated or loaded.
    /// </summary>
    public bool _hasBeenInitialized;

    public CachedDailyLevel(Board.BoardType boardType, List<LevelPiece> levelPieces)
    {
        LevelBoard = boardType;
        LevelPieces = levelPieces;
    }

    public bool HasBeenInitialized { get { return _hasBeenInitialized; } set { _hasBeenInitialized = value; } }

    public Board.BoardType LevelBoard { get; set; }

    public List<LevelPiece> LevelPieces { get; set; }

    /// <summary>
    /// Only the four daily board names are recognised; any other text yields Undefined.
    /// </summary>
    private Board.BoardType FromStringToBoardType(string stringWithBoardType)
    {
        switch (stringWithBoardType)
        {
            case "Circle": return Board.BoardType.Circle;
            case "DoubleDiamond": return Board.BoardType.DoubleDiamond;
            case "Hexagon": return Board.BoardType.Hexagon;
            case "Cross": return Board.BoardType.Cross;
            default: return Board.BoardType.Undefined;
        }
    }

    /// <summary>
    /// The first character picks the colour ('R' red, 'B' blue, anything else Unspecified) and the
    /// rest is the hole ID, so "B12" gives a blue piece in hole 12. If the rest isn't an integer,
    /// null is returned, and the caller adds it to the list as it is.
    /// </summary>
    private LevelPiece FromStringToLevelPiece(string stringWithLevelPiece)
    {
        PEGPiece.PieceType pieceType = PEGPiece.PieceType.Unspecified;
        switch (stringWithLevelPiece[0])
        {
            case 'R': pieceType = PEGPiece.PieceType.Red; break;
            case 'B': pieceType = PEGPiece.PieceType.Blue; break;
            default: break;
        }

        var value = 0;
        if (Int32.TryParse(stringWithLevelPiece.Substring(1), out value))
        {
            return new LevelPiece { pieceType = pieceType, boardHoleID = value };
        }
        return null;
    }

    public string ConvertCachedDailyLevelPieceListToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(LevelBoard.ToString());

        for (int i = 0; i < LevelPieces.Count; i++)
        {
            LevelPiece piece = LevelPieces[i];
            sb.Append(".");
            // Any piece type other than Blue is written as R.
            sb.Append(piece.pieceType == PEGPiece.PieceType.Blue ? "B" : "R");
            sb.Append(piece.boardHoleID);
        }

        return sb.ToString();
    }

    public void LoadLevelInformation(string cachedReference)
    {
        if (cachedReference.Equals(UNINITIALIZED_DAILY_LEVEL))
        {
            LevelBoard = Board.BoardType.Undefined;
            LevelPieces = new List<LevelPiece>();
            _hasBeenInitialized = false;
            return;
        }

        // Token 0 is the board name and every later token is a piece. A string with no dots gives
        // a board with an empty piece list, yet it still counts as initialized.
        var levelData = cachedReference.Split('.');
        LevelBoard = FromStringToBoardType(levelData[0]);

        LevelPieces = new List<LevelPiece>();
        for (int i = 1; i < levelData.Length; i++)
        {
            LevelPieces.Add(FromStringToLevelPiece(levelData[i]));
        }

        _hasBeenInitialized = true;
    }

    public override string ToString()
    {
        string str = "Board Type".GetStringWithAppend(LevelBoard.ToString(), " Level Pieces: [ ");

        foreach (LevelPiece lvlPiece in LevelPieces)
        {
            str = str.GetStringWithAppend("Color: ", lvlPiece.pieceType.ToString(), ", ID:", lvlPiece.boardHoleID.ToString(), " ");
        }

        str = str.GetStringWithAppend("]");
        return str;
    }
}
