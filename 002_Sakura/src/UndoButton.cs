/*
 * Ties a UI Button to MovementManager's undo: clicks call UndoRequest only while the button is
 * interactable, and interactable follows CanUndo.
 */
using Sakura.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that initiates the undo request manager.
/// </summary>
[RequireComponent(typeof(Button))]
public class UndoButton : CustomMonoBehaviour
{
    private Button _button;

    [SerializeField]
    private SakuraInt _undoMovementsCount;

    private bool _startPassed = false;

    private void OnMovementCountChanged(object sender, ValueChangedEventArgs<int> args)
    {
        SetInteractableValue();
    }
    private void OnEnable()
    {
        if (_startPassed)
        {
            SetInteractableValue();
        }
    }

    private void SetInteractableValue()
    {
        _button.interactable = MovementManager.Instance.CanUndo;
    }

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    // Use this for initialization
    void Start()
    {
        // Unlike the redo and reset buttons, Start does not set interactable; Update sets it from
        // the first frame on.
        _undoMovementsCount.Instance.ValueHasChanged += OnMovementCountChanged;
        _startPassed = true;
    }

    private void OnDestroy()
    {
        _undoMovementsCount.Instance.ValueHasChanged -= OnMovementCountChanged;
    }

    public void UndoRequest()
    {
        if (_button.interactable)
        {
            MovementManager.Instance.UndoRequest();
        }
    }

    /// <summary>
    /// Reassigns interactable from CanUndo every frame, so the button follows CanUndo even when the
    /// undo count has not changed.
    /// </summary>
    void Update()
    {
        _button.interactable = MovementManager.Instance.CanUndo;
    }
}
