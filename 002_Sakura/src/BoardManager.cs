/*
 * Scene singleton that holds the board settings asset, hidden from the Inspector.
 */
using Sakura.Core;

using UnityEngine;

public class BoardManager : Singleton<BoardManager>
{
    [UnityEngine.HideInInspector]
    public BoardManagerSO settings;
}
