/*
 * Duration, in seconds, of each board move when selecting boards.
 */
using Sakura.Core;
using UnityEngine;

public class ButtonSelectBoardSettingsSO : CustomScriptableObject
{
    public float boardMoveTime;
}
