using Sakura.Core;
using Sakura.Core.UI;
using UnityEngine;

/// <summary>
/// A class that goes to the object of ButtonGoToDailyLevel script, when we are in a "daily level" screen and want to go back to normal levels.
/// </summary>
public class ButtonBackToNormalLevels : Sakura.Core.CustomMonoBehaviour
{
    #region Pre-Defined
    [SerializeField]
    private DailyRemainingTimeText _remainingTimeOfTheDay;
    #endregion

    /// <summary>
    /// Stops the per-second countdown before clearing the daily flag, so the text stops updating
    /// once normal levels are back.
    /// </summary>
    public void GoBackToNormalLevels()
    {
        _remainingTimeOfTheDay.StopTextUpdate();
        Singleton<GameManager>.Instance.isDailyLevel = false;
    }
}
