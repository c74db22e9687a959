using Sakura.Core;
using Sakura.Core.Tools;
using System.Collections.Generic;

/// <summary>
/// Timing values for the animation that moves pieces off the board, grouped in waves.
/// </summary>
public class GameManagerSO : CustomScriptableObject
{
    public int numberOfLoops = 3;
    public float beforeMovingPiecesOutTime = 0.66f;   // Time the pieces take to shake before moving out
    public float firstWaveIntervalTime = 0.2f;        // Time between the group of pieces that failed and the rest of the pieces

    [UnityEngine.HideInInspector]
    public List<AudioClipSO> lineSEs = new List<AudioClipSO>();
    /// <summary>
    /// Pause between the first wave (failed pieces and the rest) and the final wave.
    /// </summary>
    public float betweenFirstAndLastWaveHoldTime = 0.3f;   // Time before the last group of pieces gets out
    public float finalWaveIntervalTime = 0.05f;       // Time between each last group of piece to get out in order of distance
}
