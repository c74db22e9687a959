using Sakura.Core;
using Sakura.Core.UI;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonMoveToSettings : ReusuableBoardSelectionMenuElement 
{
    // Components
    private Button _thisButton;

    private void Awake()
    {
        _thisButton = gameObject.GetComponent<Button>();
    }

    private void Start()
    {
        UIHelper.Instance.areInteractablesLocked.Instance.ValueHasChanged += SetButtonInteractionValue;
        // Sets the initial state from the stored value, because the change event only fires on
        // later changes; locked true gives interactable false.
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

    /// <summary>
    /// Public so it can be used as the event handler; inverts the new lock value.
    /// </summary>
    public void SetButtonInteractionValue(object sender, ValueChangedEventArgs<bool> args)
    {
        _thisButton.interactable = !args.newValue;
    }

    /// <summary>
    /// Only prepares the menu contents and canvases; it does not move the camera.
    /// </summary>
    public void PrepareSettingsMenu()
    {
        SettingsMenuEnabler.Instance.OnSettingsMenuEntering();
    }
}
