/*
 * Drives the entry button for daily levels, whose image and arrow take the enabled or disabled
 * color from a settings asset depending on a shared unlock flag. Its public methods start or stop
 * the remaining-time text and set GameManager's isDailyLevel flag. If daily levels are still
 * locked at Start, it listens for the flag, recolors once when it changes and then unsubscribes.
 * The mobile back button can be routed to BackButtonGoBackToNormalLevels, which moves the camera
 * back and clears the daily state.
 */
using Sakura.Core;
using Sakura.Core.Tools;
using Sakura.Core.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes everything switch to daily levels instead of normal levels.
/// </summary>
[RequireComponent(typeof(MoveMainCameraButton))]
public class ButtonGoToDailyLevels : Sakura.Core.CustomMonoBehaviour
{
    #region Pre-Defined
    [Header("Pre-Defined")]
    [SerializeField]
    private ButtonGoToDailyLevelsSO _settings;

    [SerializeField]
    private SakuraBool _dailyLevelsUnlocked;

    [SerializeField]
    private DailyRemainingTimeText _remainingTimeOfTheDay;

    [SerializeField]
    private DailyLevelsText _dailyLevelsText;

    [SerializeField]
    private Image _dailyImage;

    [SerializeField]
    private Image _dailyImageArrow;

    [SerializeField]
    private MoveMainCameraButton _backToNormalLevelsMoveCamera;

    [SerializeField]
    private ButtonBackToNormalLevels _buttonBackToNormalLevels;
    #endregion

    /// <summary>
    /// OnEnable runs before Start on the first activation, so this flag makes the first recolor
    /// happen in Start and later ones on each re-enable.
    /// </summary>
    private bool _startHasPassed = false;

    #region Event Handling
    private void OnDailyLevelsUnlocked(object sender, Sakura.Core.ValueChangedEventArgs<bool> args)
    {
        UpdateColors();
        // The handler removes itself after the first change, so later changes of the flag do not
        // recolor the button until OnEnable runs again.
        _dailyLevelsUnlocked.Instance.ValueHasChanged -= OnDailyLevelsUnlocked;
    }
    #endregion

    private void UpdateColors()
    {
        Color correctColor = _dailyLevelsUnlocked.LocalValue ? _settings.enabledUIColor : _settings.disabledUIColor;
        _dailyImage.color = correctColor;
        _dailyImageArrow.color = correctColor;
    }

    #region Public Methods
    public void BackButtonAddGoBackToNormalLevels()
    {
        // Only registers the return path; nothing moves until the back button invokes
        // BackButtonGoBackToNormalLevels.
        Singleton<MobileBackButton>.Instance.AddBackButtonFunctionality(BackButtonGoBackToNormalLevels);
    }

    private void BackButtonGoBackToNormalLevels()
    {
        _backToNormalLevelsMoveCamera.MoveCameraAndChangeObjects();
        _buttonBackToNormalLevels.GoBackToNormalLevels();
    }

    /// <summary>
    /// Updates the daily level text and then sets daily level boolean to true (DO NOT CHANGE AN ORDER!!!).
    /// </summary>
    public void PrepareDailyLevelsMenu()
    {
        _remainingTimeOfTheDay.StartTextUpdate();
        Singleton<GameManager>.Instance.isDailyLevel = true;
    }

    /// <summary>
    /// This method should be called when leaving the daily levels window (GoBack method in the board selection).
    /// </summary>
    public void ExitDailyLevelsMenu()
    {
        _remainingTimeOfTheDay.StopTextUpdate();
        Singleton<GameManager>.Instance.isDailyLevel = false;
    }
    #endregion

    private void Start()
    {
        if (!_dailyLevelsUnlocked.LocalValue)
        {
            _dailyLevelsUnlocked.Instance.ValueHasChanged += OnDailyLevelsUnlocked;
        }
        UpdateColors();
        _startHasPassed = true;
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added, or that already removed itself, does nothing in
        // C#, so this is fine in every case.
        _dailyLevelsUnlocked.Instance.ValueHasChanged -= OnDailyLevelsUnlocked;
    }

    private void OnEnable()
    {
        if (_startHasPassed)
        {
            UpdateColors();
        }
    }
}
