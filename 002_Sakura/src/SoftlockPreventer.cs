/*
 * Watches the shared interactables-locked flag. Each time the flag turns true, an 8-second timer
 * restarts; if the flag is still true when the timer expires, it is forced to false so the UI
 * unlocks itself. The handler is subscribed in Start and removed in OnDestroy.
 */
using MovementEffects;
using Sakura.Core;
using System.Collections.Generic;
using UnityEngine;

public class SoftlockPreventer : CustomMonoBehaviour
{
    [SerializeField]
    private SakuraBool _areInteractablesLocked;

    private const float MAX_WAIT_TIME = 8f;
    private const string SOFTLOCK_PREVENTER = "SOFTLOCK_PREVENTER";

    private void OnUILocked(object sender, ValueChangedEventArgs<bool> args)
    {
        if (args.newValue)
        {
            // Killing the earlier timer first makes the 8 seconds count from the latest lock.
            Timing.KillCoroutines(SOFTLOCK_PREVENTER);
            Timing.RunCoroutine(IEEmergencyUnlock(), SOFTLOCK_PREVENTER);
        }
    }

    private IEnumerator<float> IEEmergencyUnlock()
    {
        yield return Timing.WaitForSeconds(MAX_WAIT_TIME);

        if (_areInteractablesLocked.LocalValue)
        {
            _areInteractablesLocked.LocalValue = false;
        }
    }

    private void Start()
    {
        _areInteractablesLocked.Instance.ValueHasChanged += OnUILocked;
    }

    private void OnDestroy()
    {
        _areInteractablesLocked.Instance.ValueHasChanged -= OnUILocked;
    }
}
