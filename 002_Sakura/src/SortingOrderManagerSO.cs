/*
 * Sorting layer names and in-layer order numbers for level pieces and the discard pile, reached
 * through SortingOrderManager.
 */
using Sakura.Core;
using UnityEngine;

public class SortingOrderManagerSO : CustomScriptableObject
{
    [Header("Miscellaneous")]
    public string bottomLayer = "Bottom";
    public string topLayer = "Top";

    [Header("Level Elements")]
    [Space(10f)]
    public string boardAndPiecesLayer = "Board And Pieces";

    [Space(5f)]
    public int stillPieces = 2;
    public int discardedPieces = 3;
    public int topmostPiece = 4;

    [Space(10f)]
    public string discardPileLayer = "Discard Pile";
}
