using UnityEngine;
using Sakura.Core;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class LevelPiece : CustomBaseClass
{
    public int boardHoleID;
    public PEGPiece.PieceType pieceType;
}

[System.Serializable]
public class LevelSO : CustomScriptableObject, ILevel
{
    public Board.BoardType levelBoard;

    [HideInInspector]
    public List<LevelPiece> levelPieces;


    #region ILevel
    public Board.BoardType LevelBoard
    {
        get
        {
            return levelBoard;
        }
        set
        {
        }
    }

    public List<LevelPiece> LevelPieces
    {
        get
        {
            return levelPieces;
        }
        set
        {
        }
    }
    #endregion
}
