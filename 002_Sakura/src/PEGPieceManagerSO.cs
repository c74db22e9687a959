/*
 * Settings asset for pieces: prefabs, sounds, animation names and base durations. Each public time
 * getter divides a serialized base time by a speed factor, so raising a speed setting shortens the
 * animations at once. MoveTransitionTime uses the piece-speed setting; all the other getters use
 * the animation-speed setting.
 */
using Sakura.Core;
using Sakura.Core.Tools;
using System;
using UnityEngine;

[Serializable]
public class PEGPieceManagerSO : CustomScriptableObject
{
    [Header("Prefabs")]
    public GameObject redPEGPiece;
    public GameObject redPEGPieceOutline;
    [Space(5f)]
    public GameObject bluePEGPiece;
    public GameObject bluePEGPieceOutline;

    [Header("Auditive")]
    public AudioClipSO idle;
    public AudioClipSO clickDown;
    public AudioClipSO clickUp;
    public AudioClipSO clickUpLight;
    public AudioClipSO slide;

    [Header("Animation Speed")]
    public SakuraInt pegPieceSpeed;
    public SakuraInt animationSpeed;

    /// <summary>
    /// The factor is 0.25 plus 0.25 per step of the setting. A value of 3 gives 1.0 and leaves base
    /// times unchanged, 1 gives 0.5 and doubles them, and 0 gives 0.25 and quadruples them. A value
    /// of -1 gives 0, and the divisions then yield infinity.
    /// </summary>
    private float PEGPieceMovementSpeedFactor
    {
        get { return 0.25f + (0.25f * pegPieceSpeed.LocalValue); }
    }

    /// <summary>
    /// Same formula as PEGPieceMovementSpeedFactor, but driven by animationSpeed. This one is
    /// public; the piece-speed factor is private to this asset.
    /// </summary>
    public float AnimationSpeedFactor
    {
        get { return 0.25f + (0.25f * animationSpeed.LocalValue); }
    }

    [Header("Idle Settings")]
    [Space(5f)]
    [RangedFloat(0f, 180f)]
    public RangedFloat idleWaitTime;

    [Space(5f)]
    [Header("FSM - Move Towards Target")]
    public string fsmNameMoveTowardsTarget = "Move Towards Target";
    public string fsmMoveTowardsTargetEvent = "Move";
    public string fsmMoveTowardsV3Target = "Target Position";
    public string fsmMoveTowardsFloatMovementTime = "Movement Time";
    public string fsmMoveTowardsTargetBoolIsAnimationRunning = "O - Is Movement Animation Running";

    [Space(10f)]
    [SerializeField]
    private float _fromDiscardToBoardMoveTime = .7f;

    [SerializeField]
    private float _resetPositionMoveTime = .7f;

    /// <summary>
    /// Example: with animationSpeed at 1 the factor is 0.5, so the 0.7 s default becomes 1.4 s.
    /// </summary>
    public float ResetPositionMoveTime
    {
        get { return _resetPositionMoveTime / AnimationSpeedFactor; }
    }

    public float FromDiscardToBoardMoveTime
    {
        get { return _fromDiscardToBoardMoveTime / AnimationSpeedFactor; }
    }

    [Space(5f)]
    [Header("FSM - Discard PEG Piece")]
    public string fsmNameDiscardPiece = "Discard Piece";

    /// <summary>
    /// The discard stage times default to 0.35, 0.75, 0.4, 0.6 and 0.5 s, and all scale by the same
    /// animation factor.
    /// </summary>
    public string fsmDiscardMoveUp = "1 - Move Up Time";
    [SerializeField]
    private float _fsmDiscardMoveUpTime = .35f;

    public float FsmDiscardMoveUpTime
    {
        get { return _fsmDiscardMoveUpTime / AnimationSpeedFactor; }
    }

    public string fsmDiscardHold = "2 - Hold Time";
    [SerializeField]
    private float _fsmDiscardHoldTime = .75f;

    public float FsmDiscardHoldTime
    {
        get { return _fsmDiscardHoldTime / AnimationSpeedFactor; }
    }

    public string fsmDiscardPingPong = "2 - Ping Pong Time";
    [SerializeField]
    private float _fsmDiscardPingPongTime = .4f;

    public float FsmDiscardPingPongTime
    {
        get { return _fsmDiscardPingPongTime / AnimationSpeedFactor; }
    }

    public string fsmDiscardDiscard = "3 - Discard Time";
    [SerializeField]
    private float _fsmDiscardDiscardTime = .6f;

    public float FsmDiscardDiscardTime
    {
        get { return _fsmDiscardDiscardTime / AnimationSpeedFactor; }
    }

    public string fsmDiscardEaseToPosition = "4 - Ease To Position Time";
    [SerializeField]
    private float _fsmDiscardEaseToPositionTime = .5f;

    public float FsmDiscardEaseToPositionTime
    {
        get { return _fsmDiscardEaseToPositionTime / AnimationSpeedFactor; }
    }

    public string fsmDiscardPieceEvent = "Discard";
    public string fsmDiscardV3Target = "3 - Discard Position";
    /// <summary>
    /// This default text is the same as fsmDiscardDiscard's.
    /// </summary>
    public string fsmDiscardFloatDiscardTime = "3 - Discard Time";

    [SerializeField]
    private float _discardInitialWaitTime = .2f;

    public float DiscardInitialWaitTime
    {
        get { return _discardInitialWaitTime / AnimationSpeedFactor; }
    }

    public string fsmDiscardBoolIsAnimationRunning = "O - Is Discard Animation Running";
    public string fsmDiscardBoolIsMovingToPile = "O - Is Discarded Piece Moving To Pile";

    [Header("Move Along Path")]
    [SerializeField]
    private float _moveTransitionTime = .8f;

    /// <summary>
    /// Scaled by piece speed, not animation speed: 0.8 s at pegPieceSpeed 3 and 1.6 s at 1.
    /// </summary>
    public float MoveTransitionTime
    {
        get { return _moveTransitionTime / PEGPieceMovementSpeedFactor; }
    }

    [Header("Mecanim Parameters")]
    public string idleParameterName = "Idle";
    [Space(5f)]
    public string pushedParameterName = "Pushed";
    [Space(5f)]
    public string goUpParameterName = "Go Up";
    /// <summary>
    /// goUpWaitTime and goOutWaitTime are plain public floats; no getter here divides them by a
    /// speed factor.
    /// </summary>
    public float goUpWaitTime = .33f;
    [Space(5f)]
    public string goOutParameterName = "Go Out";
    public float goOutWaitTime = .33f;

    [Header("Intro & Outro Settings")]
    public float introInitialOutroFinalPositionHeight = 9f;
    [SerializeField]
    [RangedFloat(0f, 1f)]
    private RangedFloat _pegPieceSpawnDespawnOffset = new RangedFloat(.05f, .3f);

    [Header("Intro Animation")]
    [SerializeField]
    private float _levelIntroMoveTime = 1.25f;

    [Header("Outro Animation")]
    [SerializeField]
    private float _levelOutroMoveTime = 1.25f;
    [SerializeField]
    private float _timeAfterLevelClearBeforeOutroAnimation = 2.7f;
    public int introOutroAnimationBatches = 10;

    /// <summary>
    /// The explicit conversion of the 0.05–0.3 range to float decides which value is taken; that
    /// value is then divided by the animation factor.
    /// </summary>
    public float PEGPieceSpawnDespawnOffset
    {
        get { return (float)_pegPieceSpawnDespawnOffset / AnimationSpeedFactor; }
    }

    public float LevelOutroMoveTime
    {
        get { return _levelOutroMoveTime / AnimationSpeedFactor; }
    }

    public float LevelIntroMoveTime
    {
        get { return _levelIntroMoveTime / AnimationSpeedFactor; }
    }

    /// <summary>
    /// 2.7 s at factor 1.0, 5.4 s at factor 0.5.
    /// </summary>
    public float TimeAfterLevelClearBeforeOutroAnimation
    {
        get { return _timeAfterLevelClearBeforeOutroAnimation / AnimationSpeedFactor; }
    }
}
