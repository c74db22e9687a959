/*
 * Labels the daily levels button and controls whether it can be pressed. Once daily levels are
 * unlocked, the text shows the current date string; until then it shows a sprite followed by the
 * number of levels cleared out of 80. If the button is still locked at Start, it listens for both
 * the unlock flag and the cleared count. The unlock handler enables the button and removes itself,
 * and the count handler refreshes the text until the count reaches 80.
 */
using Sakura.Core;
using Sakura.Core.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text to put in the top of the background of buttonGotoDailyLevels to indicate that it is daily levels.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class DailyLevelsText : Sakura.Core.CustomMonoBehaviour
{
    #region Pre-Defined
    [SerializeField]
    private Button _dailyLevelsButton;

    [SerializeField]
    private SakuraBool _dailyLevelsUnlocked;

    [SerializeField]
    private SakuraInt _totalLevelsCleared;
    #endregion

    private TextMeshProUGUI _thisText;
    private bool _startHasPassed;

    #region Event Handling
    private void OnDailyLevelsUnlockedChange(object sender, ValueChangedEventArgs<bool> args)
    {
        UnlockButton();
        _dailyLevelsUnlocked.Instance.ValueHasChanged -= OnDailyLevelsUnlockedChange;
    }
    private void OnMoreLevelsCleared(object sender, ValueChangedEventArgs<int> args)
    {
        // From 80 on, the count no longer refreshes the text, so going from 79 to 80 leaves 79/80
        // shown until UpdateText runs again on unlock or on OnEnable.
        if(args.newValue >= 80)
        {
            _totalLevelsCleared.Instance.ValueHasChanged -= OnMoreLevelsCleared;
            return;
        }
        UpdateText();
    }
    #endregion

    private void UnlockButton()
    {
        UpdateText();
        _dailyLevelsButton.interactable = true;
    }

    private void UpdateText()
    {
        if(_dailyLevelsUnlocked.LocalValue)
        {
            _thisText.text = CommonlyUsedStrings.DateTimeNow;
            return;
        }
        // With 25 levels cleared this produces "<sprite=0> 25/80".
        _thisText.text = "<sprite=0> ".GetStringWithAppend(_totalLevelsCleared.LocalValue.ToString(), "/80");
    }

    private void Awake()
    {
        _thisText = gameObject.GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        _dailyLevelsButton.interactable = _dailyLevelsUnlocked.LocalValue;
        if(!_dailyLevelsUnlocked.LocalValue)
        {
            _dailyLevelsUnlocked.Instance.ValueHasChanged += OnDailyLevelsUnlockedChange;
            _totalLevelsCleared.Instance.ValueHasChanged += OnMoreLevelsCleared;
        }
        UpdateText();
        _startHasPassed = true;
    }

    private void OnDestroy()
    {
        _dailyLevelsUnlocked.Instance.ValueHasChanged -= OnDailyLevelsUnlockedChange;
        _totalLevelsCleared.Instance.ValueHasChanged -= OnMoreLevelsCleared;
    }

    private void OnEnable()
    {
        if(_startHasPassed)
        {
            UpdateText();
        }
    }
}
