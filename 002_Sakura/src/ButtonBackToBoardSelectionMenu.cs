using UnityEngine;
using UnityEngine.UI;
using Sakura.Core;
using Sakura.Core.UI;

/// <summary>
/// Back button that returns from a board's level selection, or from inside a level, to the board
/// menu.
/// </summary>
[RequireComponent(typeof(Button))]
[RequireComponent(typeof(MoveMainCameraButton))]
public class ButtonBackToBoardSelectionMenu : ReusuableBoardSelectionMenuElement
{
    public bool insideALevel;
    [SerializeField] private Transform _dailyLevelsTransform = null;

    private MoveMainCameraButton _moveMainCamera;
    private Button _thisButton;

    /// <summary>
    /// Disabled while UI interactables are locked, e.g. during unlock animations or camera moves.
    /// </summary>
    public void SetButtonInteractionValue(object sender, ValueChangedEventArgs<bool> args) => _thisButton.interactable = !args.newValue;

    private void Awake()
    {
        _thisButton = gameObject.GetComponent<Button>();
        _moveMainCamera = gameObject.GetComponent<MoveMainCameraButton>();
    }

    private void Start()
    {
        UIHelper.Instance.areInteractablesLocked.Instance.ValueHasChanged += SetButtonInteractionValue;
        _thisButton.interactable = !UIHelper.Instance.areInteractablesLocked.LocalValue;
    }

    private void OnDestroy()
    {
        // The lock's owner may already be gone when everything is torn down.
        if (UIHelper.Instance != null)
        {
            UIHelper.Instance.areInteractablesLocked.Instance.ValueHasChanged -= SetButtonInteractionValue;
        }
    }

    public void GoBack()
    {
        // Locks all interactables at once so the button can't be pressed again during the move.
        UIHelper.Instance.areInteractablesLocked.LocalValue = true;

        //trigger back to home menu and move the camera back to the starting position
        if (insideALevel) //if it happens that this gets called while inside a level, move the others elements that became visible in background when clicking on the board 
        {
            MenuBoardSelection.Instance.PrepareToExitLevel();
        }
        else
        {
            //first disable the hole in page circles hints
            GameManager.Instance.loadedLevelBoard.levelNumbersHandler.HideLevelNumbers();
            GameManager.Instance.loadedLevelBoard.levelSelectionButtonsCanvas.enabled = false;

            // Daily levels return the camera to the daily levels target instead of the default
            // one.
            if (GameManager.Instance.isDailyLevel)
            {
                _moveMainCamera.SwitchTemporalTarget(_dailyLevelsTransform);
                MenuBoardSelection.Instance.MoveReusuablesOut(_moveMainCamera.MoveCameraAndChangeObjectsWithTmp);
            }
            else
            {
                MenuBoardSelection.Instance.MoveReusuablesOut(_moveMainCamera.MoveCameraAndChangeObjects);
            }
        }

        MobileBackButton.Instance.RemoveLastBackButtonFunctionality();
    }

    /// <summary>
    /// Same teardown as GoBack but with no camera move and without locking interactables.
    /// </summary>
    public void GoBackButDontMove() //in case of needing to go back, but keep all positions at the screen as if always being updated (used going back from daily levels)
    {
        //first disable the hole in page circles hints
        GameManager.Instance.loadedLevelBoard.levelNumbersHandler.HideLevelNumbers();
        GameManager.Instance.loadedLevelBoard.levelSelectionButtonsCanvas.enabled = false;

        MenuBoardSelection.Instance.MoveReusuablesOut(Empty);

        MobileBackButton.Instance.RemoveLastBackButtonFunctionality();
    }

    private void Empty()
    {

    }
}
