/*
 * Opens the settings menu from board selection. It notifies SettingsMenuEnabler, hands it the
 * camera transform and orthographic size to return to, and moves the main camera to the settings
 * position over _moveTransitionTime seconds.
 */
using Sakura.Core.UI;
using UnityEngine;

/// <summary>
/// A button that goes to Settings menu, from board selection menu.
/// </summary>
public class ButtonSettingsMenu : SakuraButton
{
    #region Pre-Defined
    [SerializeField]
    private Transform _currentCameraPos;

    [SerializeField]
    private float _currentCameraOrtographicSize;

    [SerializeField]
    private float _moveTransitionTime = 1f;
    #endregion

    public void GoToSettings()
    {
        Sakura.Core.Singleton<SettingsMenuEnabler>.Instance.OnSettingsMenuEntering();
        // These are serialized values set on this button, not read from the camera's current
        // state.
        Sakura.Core.Singleton<SettingsMenuEnabler>.Instance.positionToMoveBackTo = _currentCameraPos;
        Sakura.Core.Singleton<SettingsMenuEnabler>.Instance.targetOrtographicSizeWhenGoingBack = _currentCameraOrtographicSize;
        Sakura.Core.Singleton<MainCamera>.Instance.MoveCamera(Sakura.Core.Singleton<SettingsMenuEnabler>.Instance.CurrentCameraPosition, _moveTransitionTime);
    }
}
