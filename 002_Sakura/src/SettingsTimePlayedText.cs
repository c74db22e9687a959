/*
 * Shows the stored seconds played as a time string in the settings menu, capped at "99:59:59".
 * Start fills it once. While the menu is open, a MEC coroutine in the SlowUpdate segment refreshes
 * it every second until StopTextUpdate kills it.
 */
using MovementEffects;
using Sakura.Core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class SettingsTimePlayedText : CustomMonoBehaviour
{
    #region Fields/Properties

    [SerializeField] private SakuraInt _secondsPlayed;

    // Components
    private TextMeshProUGUI _thisText;

    // Coroutine variables
    private CoroutineHandle _updateText;
    #endregion

    #region Methods

    #region Public
    public void StartTextUpdate()
    {
        // Each call starts a new coroutine and overwrites the stored handle, so calls must be
        // paired with StopTextUpdate; a second start would leave the first one running.
        _updateText = Timing.RunCoroutine(EConstantTextUpdate(), Segment.SlowUpdate);
    }

    public void StopTextUpdate()
    {
        Timing.KillCoroutines(_updateText);
    }
    #endregion
    #region Private

    /// <summary>
    /// Refreshes right away, then once per second, for as long as it is not killed.
    /// </summary>
    private IEnumerator<float> EConstantTextUpdate()
    {
        while(true)
        {
            UpdateText();
            yield return Timing.WaitForSeconds(1f);
        }
    }

    private void UpdateText()
    {
        int value = _secondsPlayed.LocalValue;
        // 359999 is 99 × 3600 + 59 × 60 + 59 seconds, the largest value shown as 99:59:59;
        // anything above displays that cap.
        _thisText.text = value > 359999 ? "99:59:59" : _secondsPlayed.LocalValue.ConvertToTimeString();
        
    }
    #endregion

    #region Unity
    private void Awake()
    {
        _thisText = gameObject.GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        UpdateText();
    }
    #endregion

    #endregion

}
