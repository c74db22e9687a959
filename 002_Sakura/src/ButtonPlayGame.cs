/*
 * Starts the game from the menu by moving the camera through a MoveMainCameraButton. It registers
 * a callback before starting the move. When the move ends, the board-unlock lock is shown, but
 * only the first time on this component.
 */
using UnityEngine;
using Sakura.Core;
using Sakura.Core.UI;
using MovementEffects;

public class ButtonPlayGame : CustomMonoBehaviour
{
    #region Fields/Properties

    [SerializeField] private MoveMainCameraButton _moveMainCameraButton;
    /// <summary>
    /// Guards ShowVisibleLock so it runs at most once per component lifetime, however many times
    /// PlayGame is pressed.
    /// </summary>
    bool hasShownLock = false;
    #endregion

    #region Methods

    #region Public
    public void PlayGame()
    {
        // The callback is registered before the move starts so it is in place when the movement
        // finishes.
        _moveMainCameraButton.AddActionToDoOnCameraMovementEnd(OnCameraMovementEnded);
        _moveMainCameraButton.MoveCameraAndChangeObjects();
    }

    private void OnCameraMovementEnded()
    {

        if (!hasShownLock)
        {
            hasShownLock = true;
            BoardUnlockManager.Instance.ShowVisibleLock();
        }
    }

    #endregion
    #endregion

}
