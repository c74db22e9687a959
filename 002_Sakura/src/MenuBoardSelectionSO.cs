/*
 * Holds tunable values for the board selection menu: overshoot offsets for top and bottom icons,
 * start offsets that default to 5 units above or below, and the movement and overshoot correction
 * times. It also holds a set of variable name strings under a PlayMaker header. MenuBoardSelection
 * reads the offsets and times when it moves its buttons and legend.
 */
using UnityEngine;
using Sakura.Core;

public class MenuBoardSelectionSO : CustomScriptableObject
{
    public Vector3 topIconsPositionOffset;
    public Vector3 bottomIconsPositionOffset;

    public Vector3 initialOffsetTopIconsPosition = new Vector3(0f, 5f, 0f);
    public Vector3 initialOffsetBottonIcons = new Vector3(0f, -5f, 0f);

    public float initialMovementTime = 6f;
    public float offsetCorrectionTime = 0.2f;

    [Header("PlayMaker")]
    public string isRunningVariableName = "O - Is Running";
    public string targetPositionVariableName = "1 - Target Position";
    public string initialMoveTimeVariableName = "1 - Movement Time";
    public string offsetPositionVariableName = "2 - Overshoot Offset";
    public string offsetCorrectionTimeVariableName = "2 - Overshoot Correction Time";
}
