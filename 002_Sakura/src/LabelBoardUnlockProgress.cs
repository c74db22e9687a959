/*
 * Displays a "cleared/required" count for one board on a TextMeshPro label, where each 'O' in a
 * tracked progress string counts as one cleared level. ChangeBoardProgressToTrack swaps in a new
 * progress string and requirement, subscribes to that string's change event and refreshes the
 * text. Each change refreshes the text too. Once the requirement is met, the handler unsubscribes
 * itself, and OnDestroy unsubscribes as well.
 */
using Sakura.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LabelBoardUnlockProgress : CustomMonoBehaviour
{
    [Header("Pre-Defined")]
    [SerializeField]
    SakuraString _currentUnlockProgress;
    [SerializeField]
    int _requiredCompletedLevels;

    public TextMeshProUGUI thisTextMeshProUGUI;

    private int TotalLevelsCleared => CountTotalClears();
    /// <summary>
    /// The board counts as unlocked once the clear count reaches the requirement; for example "OOX"
    /// with a requirement of 2 gives 2 &lt;= 2, so it is unlocked.
    /// </summary>
    private bool IsCurrentBoardUnlocked => _requiredCompletedLevels <= TotalLevelsCleared;

    private void OnProgressChanged(object sender, ValueChangedEventArgs<string> args)
    {
        if (IsCurrentBoardUnlocked)
        {
            // After unlocking, no further changes are tracked, but the text below is still
            // refreshed for this last change.
            _currentUnlockProgress.Instance.ValueHasChanged -= OnProgressChanged;
        }

        UpdateText();
    }

    private int CountTotalClears()
    {
        int totalClears = 0;

        string current = _currentUnlockProgress.LocalValue;
        // Only the character 'O' adds to the count and every other character adds zero; for
        // example "OXO" gives 2, and an empty string gives 0.
        for (int i = 0; i < current.Length; i++)
        {
            char letter = current[i];
            totalClears += letter.Equals('O') ? 1 : 0;
        }

        return totalClears;
    }

    private void UpdateText()
    {
        // The text is built from the cleared count, a slash and the requirement, so 3 cleared out
        // of 5 is passed as "3", "/", "5".
        thisTextMeshProUGUI.text = StringExtension.GetStringWithAppend(TotalLevelsCleared.ToString(), "/", _requiredCompletedLevels.ToString());
    }

    private void Awake()
    {
        thisTextMeshProUGUI = gameObject.GetComponent<TextMeshProUGUI>();
    }


    public void ChangeBoardProgressToTrack(SakuraString newProgress, int newAmountOfNeededClearedLevels)
    {
        StopTrackingProgress();
        _currentUnlockProgress = newProgress;
        _requiredCompletedLevels = newAmountOfNeededClearedLevels;

        // The handler is removed from the previously tracked string first, so it is subscribed once.
        _currentUnlockProgress.Instance.ValueHasChanged += OnProgressChanged;

        UpdateText();
    }

    private void StopTrackingProgress()
    {
        // The unsubscribe runs only when a string is assigned, so the first call to
        // ChangeBoardProgressToTrack and OnDestroy work before anything is tracked.
        if (!_currentUnlockProgress.Debug_IsNull)
        {
            _currentUnlockProgress.Instance.ValueHasChanged -= OnProgressChanged;
        }
    }

    private void OnDestroy()
    {
        StopTrackingProgress();
    }

}
