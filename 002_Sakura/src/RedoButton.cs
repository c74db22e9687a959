/*
 * Keeps a UI Button's interactable state matching MovementManager.CanRedo and forwards clicks to
 * MovementManager. The state is set once in Start, whenever the serialized redo-count SakuraInt
 * reports a change, and on each re-enable after Start; the change handler added in Start is
 * removed in OnDestroy.
 */
using Sakura.Core;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RedoButton : CustomMonoBehaviour
{
    private Button _button;

    [SerializeField]
    private SakuraInt _redoMovementsCount;

    private bool _startPassed = false;

    private void OnMovementCountChanged(object sender, ValueChangedEventArgs<int> args)
    {
        SetInteractableValue();
    }
    private void OnEnable()
    {
        // The first OnEnable comes before Start, which sets the value itself.
        if (_startPassed)
        {
            SetInteractableValue();
        }
    }

    private void SetInteractableValue()
    {
        _button.interactable = MovementManager.Instance.CanRedo;
    }

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    // Use this for initialization
    void Start()
    {
        _redoMovementsCount.Instance.ValueHasChanged += OnMovementCountChanged;
        SetInteractableValue();
        _startPassed = true;
    }

    private void OnDestroy()
    {
        _redoMovementsCount.Instance.ValueHasChanged -= OnMovementCountChanged;
    }

    public void RedoRequest()
    {
        if (_button.interactable)
        {
            MovementManager.Instance.RedoRequest();
        }
    }
}
