/*
 * Holds per-board menu state: its clear-progress value, spawned dummy image and displayed peg
 * pieces keyed by integer, all read by the unlock manager.
 */
using Sakura.Core;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BoardInformation : CustomBaseClass
{
    public Board board;
    public SakuraString boardLevelClearProgress;
    public SakuraBool preRequisiteToBeEnabled;
    public GameObject dummyPrefab;
    public GameObject spawnedDummyImage;

    public Vector3 boardInitialPosition;
    public Dictionary<int, DisplayPEGPiece> spawnedPEGPieces = new Dictionary<int, DisplayPEGPiece>();
}
