/*
 * Shows the time left until local midnight. A coroutine on the slow update segment refreshes it
 * once a second between StartTextUpdate and StopTextUpdate, and Start draws it once.
 */
using MovementEffects;
using Sakura.Core;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// An UI text of how much time the daily level is still there before it changes.
/// </summary>
public class DailyRemainingTimeText : Sakura.Core.CustomMonoBehaviour
{
    private TextMeshProUGUI _thisText;
    private CoroutineHandle _updateText;

    private int RemainingSecondsOfTheDay
    {
        get
        {
            System.DateTime time = System.DateTime.Now;
            int timeHours = 0;
            int timeMinutes = 0;
            int timeSeconds = 0;

            // Each part counts down to the next unit boundary, so 13:45:20 gives 10 h, 14 min and
            // 39 s, which is 36879 seconds.
            timeHours = 24 - time.Hour - 1;
            timeMinutes = 60 - time.Minute - 1;
            timeSeconds = 60 - time.Second - 1;

            return timeSeconds + (timeMinutes * 60) + (timeHours * 3600);
        }
    }

    #region Public Methods
    public void StartTextUpdate()
    {
        _updateText = Timing.RunCoroutine(EConstantTextUpdate(), Segment.SlowUpdate);
    }

    public void StopTextUpdate()
    {
        // Only the loop started by the most recent StartTextUpdate is stopped, because only its
        // handle is kept.
        Timing.KillCoroutines(_updateText);
    }
    #endregion

    private IEnumerator<float> EConstantTextUpdate()
    {
        while (true)
        {
            UpdateText();
            yield return Timing.WaitForSeconds(1f);
        }
    }

    private void UpdateText()
    {
        int secondsOfTheDay = RemainingSecondsOfTheDay;
        // 359999 seconds is 99:59:59, the largest value with two-digit hours, so anything above it
        // shows that string.
        _thisText.text = secondsOfTheDay > 359999 ? "99:59:59" : RemainingSecondsOfTheDay.ConvertToTimeString();
    }

    private void Awake()
    {
        _thisText = gameObject.GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        UpdateText();
    }
}
