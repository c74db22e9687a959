/*
 * Singleton that shows and hides the settings menu. Entering refreshes the stats texts, starts the
 * once-per-second play-time refresh, and enables all eight canvases and the settings root. Exiting
 * saves persistent values, resets the animation preview, and stops the timer. It then moves the
 * camera either to the board-selection position or to a position set at runtime. Only the second
 * route passes OnExit, which disables the canvases and clears that position once the move
 * completes.
 */
using Sakura.Core;
using Sakura.Core.Tools;
using Sakura.Core.UI;
using UnityEngine;

public class SettingsMenuEnabler : Singleton<SettingsMenuEnabler>
{
    #region Fields/Properties
    // Variables
    [Header("Runtime Definable")]
    [ReadOnly]public Transform positionToMoveBackTo;
    /// <summary>
    /// Orthographic size used with positionToMoveBackTo; it is read only when that transform is
    /// set.
    /// </summary>
    [ReadOnly]public float targetOrtographicSizeWhenGoingBack;

    [Space(10), Header("Pre-Defined")]
    [SerializeField] private Transform _settingsMenuPosition;
    [SerializeField] private float _settingsMenuOrtographicSize;

    [SerializeField] private Canvas _staticVisualsCanvas;
    [SerializeField] private Canvas _interactableVisualsCanvas;

    [SerializeField] private Canvas _staticAudioCanvas;
    [SerializeField] private Canvas _interactableAudioCanvas;

    [SerializeField] private Canvas _staticAnimationCanvas;
    [SerializeField] private Canvas _interactableAnimationCanvas;

    [SerializeField] private Canvas _staticStatsCanvas;
    [SerializeField] private Canvas _interactableStatsCanvas;

    [SerializeField] private GameObject _settingsGO;

    [SerializeField] private SettingsAnimationPreviewToggle _animationPreviewToggle;
    [SerializeField] private SettingsTimePlayedText _timePlayedText;
    [SerializeField] private SettingsMovementsDoneText _movementsDoneText;
    [SerializeField] private SettingsSakuraIntTextMeshProUGUI _dailyLevelsClearedText;
    [SerializeField] private SettingsSakuraIntTextMeshProUGUI _levelsClearedText;
    #endregion

    #region Properties
    /// <summary>
    /// Built from the local position of the settings transform, not its world position.
    /// </summary>
    public NewCameraPosition CurrentCameraPosition { get { return new NewCameraPosition(_settingsMenuPosition.localPosition, _settingsMenuOrtographicSize); } }
    #endregion
    #region Methods

    #region Public
    /// <summary>
    /// Texts are refreshed before the canvases are enabled so the menu appears with current values;
    /// the time text then keeps updating until exit.
    /// </summary>
    public void OnSettingsMenuEntering()
    {
        _movementsDoneText.UpdateText();
        _timePlayedText.StartTextUpdate();
        _dailyLevelsClearedText.UpdateText();
        _levelsClearedText.UpdateText();


        _staticVisualsCanvas.enabled = true;
        _interactableVisualsCanvas.enabled = true;
        _staticAudioCanvas.enabled = true;
        _interactableAudioCanvas.enabled = true;
        _staticStatsCanvas.enabled = true;
        _interactableStatsCanvas.enabled = true;
        _staticAnimationCanvas.enabled = true;
        _interactableAnimationCanvas.enabled = true;
        _settingsGO.SetActive(true);
    }

    /// <summary>
    /// Registers ExitSettingsMenu as the back-button action so the mobile back button also leaves
    /// the menu.
    /// </summary>
    public void MobileButtonAddExitSettingsMenu()
    {
        MobileBackButton.Instance.AddBackButtonFunctionality(ExitSettingsMenu);
    }

    public void ExitSettingsMenu()
    {
        // Saving comes first, so settings changed in the menu are stored even if the camera move
        // is interrupted.
        SakuraVariableManager.Instance.SavePersistentValues();
        _animationPreviewToggle.ResetPreview();
        _timePlayedText.StopTextUpdate();
        // With no return position set, the camera goes to the loaded board view and no completion
        // action is given, so OnExit is not run from this branch.
        if (positionToMoveBackTo == null)
        {
            MainCamera.Instance.MoveCamera(MenuBoardSelection.Instance.loadedBoardCameraPosition);
        }
        else
        {
            NewCameraPosition newCameraPosition = new NewCameraPosition(positionToMoveBackTo.transform.localPosition, targetOrtographicSizeWhenGoingBack);
            MainCamera.Instance.MoveCamera(newCameraPosition, OnExit);
        }
    }

    /// <summary>
    /// Runs after the camera move back finishes. Clearing positionToMoveBackTo makes the next exit
    /// fall back to the board view unless another position is set first.
    /// </summary>
    private void OnExit()
    {
        _staticVisualsCanvas.enabled = false;
        _interactableVisualsCanvas.enabled = false;
        _staticAudioCanvas.enabled = false;
        _interactableAudioCanvas.enabled = false;
        _staticStatsCanvas.enabled = false;
        _interactableStatsCanvas.enabled = false;
        _staticAnimationCanvas.enabled = false;
        _interactableAnimationCanvas.enabled = false;
        _settingsGO.SetActive(false);
        positionToMoveBackTo = null;
    }
    #endregion

    #endregion
}
