/*
 * Durations in seconds for lock trigger waits and legend fades.
 */
using Sakura.Core;
using UnityEngine;

public class BoardUnlockProgressSO : CustomScriptableObject
{
    public float lockUnlockAnimationTime = 1f;
    public float lockAnimationTime = 1f;
    public float legendAndWordsFadeTime = 1f;
}
