/*
 * A PEG piece that loops a preview animation in the settings menu. It moves back and forth between
 * its starting position and a point _jumpDistance higher. Each move is run by one of two PlayMaker
 * FSMs found by name in Start: a plain movement FSM, or a discard FSM when _isDiscardAnimation is
 * set. The preview coroutine writes targets and timings into FSM variables, fires the FSM event,
 * waits for the move, and flips direction. It toggles an animator go-out bool at the start of an
 * upward move and the end of a downward one. ResetState restarts both FSMs and returns the piece
 * to its start. Start must have run before either public method is used, since both depend on the
 * cached FSMs.
 */
using HutongGames.PlayMaker;
using MovementEffects;
using Sakura.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SettingsAnimationSpeedShowcase : CustomMonoBehaviour
{
    #region Fields/Properties
    /// <summary>
    /// Height of the upward position: with the start at y = 2, the default gives y = 2.75.
    /// </summary>
    [SerializeField] private float _jumpDistance = .75f;

    /// <summary>
    /// Selects the discard FSM path instead of the movement FSM path on every move.
    /// </summary>
    [SerializeField] private bool _isDiscardAnimation;

    // Movement related variables
    private PlayMakerFSM _movementFSM;
    private FsmFloat _movementTime;
    private FsmVector3 _movementPosition;

    // Discard related variables
    private PlayMakerFSM _discardFSM;
    private FsmVector3 _discardTarget;
    private FsmFloat _discardMoveUpTime;
    private FsmFloat _discardHoldTime;
    private FsmFloat _discardPingPongTime;
    private FsmFloat _discardDiscardTime;
    private FsmFloat _discardEaseToPositionTime;
    /// <summary>
    /// Read each frame while waiting for a discard to end; the FSM itself is expected to set and
    /// clear it.
    /// </summary>
    private FsmBool _isDiscardAnimationRunning;


    // Control variables
    private Vector3 _originalPosition;
    private Vector3 _upwardsPosition;
    /// <summary>
    /// True when the next move goes to the upward position; starts true and flips after every move.
    /// </summary>
    private bool _isGoingUp;
    private bool _isAnimationOn = false;

    // Coroutine variables
    private CoroutineHandle _previewCoroutineHandle;

    // Components
    private Animator _thisAnimator;

    /// <summary>
    /// The destination for the current move, chosen by _isGoingUp.
    /// </summary>
    private Vector3 TargetPosition
    {
        get
        {
            return _isGoingUp ? _upwardsPosition : _originalPosition;
        }
    }
    #endregion

    #region Methods

    #region Public
    /// <summary>
    /// Disabling and re-enabling each FSM restarts it. Then Cancel is sent and both are forced into
    /// the Listener state so they wait for the next event. The position is snapped back, the go-out
    /// bool is cleared, and the preview coroutine is killed.
    /// </summary>
    public void ResetState()
    {
        _isGoingUp = true;
        gameObject.transform.position = _originalPosition;
        _isAnimationOn = false;

        _discardFSM.enabled = false;
        _discardFSM.enabled = true;

        _movementFSM.enabled = false;
        _movementFSM.enabled = true;


        _movementFSM.SendEvent("Cancel");
        _discardFSM.SendEvent("Cancel");

        _movementFSM.SetState("Listener");
        _discardFSM.SetState("Listener");
        SetGoOutAnimation(false);

        Timing.KillCoroutines(_previewCoroutineHandle);
}
    #endregion

    #region Unity
    /// <summary>
    /// Position and upward target are taken here, before any movement, so they refer to the placed
    /// position.
    /// </summary>
    private void Awake()
    {
        _originalPosition = gameObject.transform.position;
        _upwardsPosition = new Vector3(_originalPosition.x, _originalPosition.y + _jumpDistance, _originalPosition.z);
        _isGoingUp = true;
        _thisAnimator = gameObject.GetComponent<Animator>();
    }

    private void Start()
    {
        // Matches FSMs by name from PEGPieceManager settings; an FSM whose name matches neither is
        // ignored. If no match is found, the field stays null and the variable lookups below fail.
        foreach(var fsm in gameObject.GetComponents<PlayMakerFSM>())
        {
            if (fsm.FsmName.Equals(PEGPieceManager.Instance.settings.fsmNameMoveTowardsTarget))
                _movementFSM = fsm;
            else if (fsm.FsmName.Equals(PEGPieceManager.Instance.settings.fsmNameDiscardPiece))
                _discardFSM = fsm;
        }

        _movementPosition = _movementFSM.FsmVariables.GetFsmVector3(PEGPieceManager.Instance.settings.fsmMoveTowardsV3Target);
        _movementTime = _movementFSM.FsmVariables.GetFsmFloat(PEGPieceManager.Instance.settings.fsmMoveTowardsFloatMovementTime);

        _discardMoveUpTime = _discardFSM.FsmVariables.GetFsmFloat(PEGPieceManager.Instance.settings.fsmDiscardMoveUp);
        _discardHoldTime = _discardFSM.FsmVariables.GetFsmFloat(PEGPieceManager.Instance.settings.fsmDiscardHold);
        _discardPingPongTime = _discardFSM.FsmVariables.GetFsmFloat(PEGPieceManager.Instance.settings.fsmDiscardPingPong);
        _discardDiscardTime = _discardFSM.FsmVariables.GetFsmFloat(PEGPieceManager.Instance.settings.fsmDiscardDiscard);
        _discardEaseToPositionTime = _discardFSM.FsmVariables.GetFsmFloat(PEGPieceManager.Instance.settings.fsmDiscardEaseToPosition);
        _isDiscardAnimationRunning = _discardFSM.FsmVariables.GetFsmBool(PEGPieceManager.Instance.settings.fsmDiscardBoolIsAnimationRunning);
        _discardTarget = _discardFSM.FsmVariables.GetFsmVector3(PEGPieceManager.Instance.settings.fsmDiscardV3Target);
    }
    #endregion

    #endregion

    #region Coroutines

    /// <summary>
    /// Each call flips the state, so calls must alternate: on starts the coroutine in the
    /// SlowUpdate segment, off kills it by handle.
    /// </summary>
    public void ToggleAnimationPreview()
    {
        _isAnimationOn = !_isAnimationOn;
        if (_isAnimationOn)
            _previewCoroutineHandle = Timing.RunCoroutine(EStartPreviewAnimation(), Segment.SlowUpdate);
        else
            Timing.KillCoroutines(_previewCoroutineHandle);
    }

    /// <summary>
    /// One pass per move. Going up: set go-out, wait, move up, flip. Going down: move down, clear
    /// go-out, wait, flip. Every pass ends with a pause.
    /// </summary>
    private IEnumerator<float> EStartPreviewAnimation()
    {
        while (true)
        {
            if (_isGoingUp)
            {
                SetGoOutAnimation(true);
                yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.goOutWaitTime);
            }

            if (_isDiscardAnimation)
            {
                // Target and all five timings are written before the event fires, so current
                // settings apply to every discard.
                _discardTarget.Value = TargetPosition;

                _discardMoveUpTime.Value = PEGPieceManager.Instance.settings.FsmDiscardMoveUpTime;
                _discardHoldTime.Value = PEGPieceManager.Instance.settings.FsmDiscardHoldTime;
                _discardPingPongTime.Value = PEGPieceManager.Instance.settings.FsmDiscardPingPongTime;
                _discardDiscardTime.Value = PEGPieceManager.Instance.settings.FsmDiscardDiscardTime;
                _discardEaseToPositionTime.Value = PEGPieceManager.Instance.settings.FsmDiscardEaseToPositionTime;

                _discardFSM.SendEvent(PEGPieceManager.Instance.settings.fsmDiscardPieceEvent);

                // One frame is given for the FSM to start before polling the running flag.
                yield return Timing.WaitForOneFrame;

                while (_isDiscardAnimationRunning.Value)
                {
                    yield return Timing.WaitForOneFrame;
                }
            }
            else
            {
                // Going down uses the intro time and going up uses the outro time. The coroutine
                // then waits that same time instead of polling the FSM.
                _movementTime.Value = ((!_isGoingUp ? PEGPieceManager.Instance.settings.LevelIntroMoveTime : PEGPieceManager.Instance.settings.LevelOutroMoveTime) * 1f);
                _movementPosition.Value = TargetPosition;

                _movementFSM.SendEvent(PEGPieceManager.Instance.settings.fsmMoveTowardsTargetEvent);

                yield return Timing.WaitForSeconds(_movementTime.Value);
            }

            if (!_isGoingUp)
            {
                SetGoOutAnimation(false);
                yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.goOutWaitTime);
            }

            _isGoingUp = !_isGoingUp;

            // Pause between moves shrinks as the speed factor grows: a factor of 2 gives 0.5 s and
            // a factor of 1 gives 1 s.
            yield return Timing.WaitForSeconds(1f / PEGPieceManager.Instance.settings.AnimationSpeedFactor);
        }
    }
    #endregion

    #region Utility
    /// <summary>
    /// Clears any pending idle trigger before setting the go-out bool.
    /// </summary>
    private void SetGoOutAnimation(bool value)
    {
        _thisAnimator.ResetTrigger(PEGPieceManager.Instance.settings.idleParameterName);
        _thisAnimator.SetBool(PEGPieceManager.Instance.settings.goOutParameterName, value);
    }
    #endregion

}
