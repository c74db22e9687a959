/*
 * Tuning asset for daily level generation; the RangedInt attributes set each range's bounds in the
 * Inspector.
 */
using Sakura.Core;
using Sakura.Core.Tools;

using UnityEngine;

public class DailyLevelManagerSO : CustomScriptableObject
{
    [Header("Daily Level Tweaking")]
    [RangedInt(10, 100)] public RangedInt piecesMovedPerPuzzle = new RangedInt(30, 50);
    [RangedInt(0, 10)] public RangedInt maxColorDifference = new RangedInt(0, 5);
    [RangedInt(1, 10)] public RangedInt levelFreeSpaces = new RangedInt(3, 5);
    [RangedInt(0, 16)] public RangedInt minAllowedPEGPieces = new RangedInt(8, 10);

    [Header("Memory Optimization")]
    public int maxAllowedFruitlessAttempts = 15;
    [RangedInt(1, 100)] public RangedInt chanceOfGoingForEmptySpace = new RangedInt(50, 60);
}
