/*
 * Enables a UI Button only while MovementManager.CanReset is true, refreshing it once in Start,
 * whenever the serialized undo-count SakuraInt changes, and on each re-enable after Start.
 */
using MovementEffects;
using Sakura.Core;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ResetButton : CustomMonoBehaviour {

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
        // Skipped on the first enable, which runs before Start sets the value.
        if (_startPassed)
        {
            SetInteractableValue();
        }
    }

    private void SetInteractableValue()
    {
        _button.interactable = MovementManager.Instance.CanReset;
    }

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    // Use this for initialization
    void Start()
    {
        _undoMovementsCount.Instance.ValueHasChanged += OnMovementCountChanged;
        SetInteractableValue();
        _startPassed = true;
    }

    private void OnDestroy()
    {
        _undoMovementsCount.Instance.ValueHasChanged -= OnMovementCountChanged;
    }

    /// <summary>
    /// Ignores clicks while the button is disabled. Asks MovementManager to reset, stops the
    /// coroutine held in currentUndoRedoAction, then has GameManager reset piece positions, in that
    /// order.
    /// </summary>
    public void ResetRequest()
    {
        if (_button.interactable)
        {
            MovementManager.Instance.ResetRequest();
            Timing.KillCoroutines(MovementManager.Instance.currentUndoRedoAction);
            GameManager.Instance.ResetPositions(false);
        }
    }
}
