/*
 * Holds the two colors applied to the daily levels button when it is unlocked or locked.
 */
using UnityEngine;

public class ButtonGoToDailyLevelsSO : Sakura.Core.CustomScriptableObject
{
    public Color enabledUIColor;
    public Color disabledUIColor;
}
