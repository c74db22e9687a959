/*
 * Drives one pooled peg piece's animation on the board, on the discard pile and in level intro and
 * outro. Each frame Update recomputes isMoving from path motion and the PlayMaker FSM flags. It
 * then runs down the go-up and go-out timers and skips ControllerUpdate and ViewUpdate while
 * either is still positive. ControllerUpdate plays queued Bezier paths through
 * MoveAlongPathWithSpeed and, halfway along each one, discards or pushes the jumped piece;
 * ViewUpdate waits for the FSM flags to drop and then finishes discard and move animations and
 * restores sorting. Awake binds components and FSM variables, which every later call relies on,
 * and starts an idle countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sakura.Core;
using Sakura.Core.Tools;
using CydaLin;
using CydaLin.Paths;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(MoveAlongPathWithSpeed))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(MeshRenderer))]
public class PEGPiece : APooledObject
{
	/// <summary>
	/// The mover's type is compared with the jumped piece's type: a match gets the jumped piece
	/// discarded, a mismatch only plays its pushed animation.
	/// </summary>
	public enum PieceType
    {
		Unspecified = 0x0,
		Blue = 0x1,
		Red = 0x2
	}

	private AudioSource _thisAudioSource;
	public PieceType pieceType;
	public int id;

    /// <summary>
    /// Target of the reset move. InitModel sets it to Vector3.zero, so it has to be assigned before
    /// AnimResetPosition is used.
    /// </summary>
    public Vector3 initialPosition;
    public BoardHole initialBoardHole;
    public int discardID;
    /// <summary>
    /// The MoveAlongPathWithSpeed on this object; ControllerUpdate compares its distance with
    /// path.length to tell how far the piece has gone.
    /// </summary>
    public MoveAlongPathWithSpeed currentPathToTake;
	/// <summary>
	/// While true, the idle countdown does not trigger the idle animation.
	/// </summary>
	public bool isSelectedOrOut;
	/// <summary>
	/// Recomputed at the start of every Update from _moveAlongPath and the three FSM running flags.
	/// </summary>
	public bool isMoving;
    /// <summary>
    /// True while a discard FSM animation is playing; ViewUpdate clears it once
    /// _isDiscardAnimationRunning goes false.
    /// </summary>
    private bool _discardPiece;
    /// <summary>
    /// Set once the other pile positions have been updated for the current discard; an outro starts
    /// with it true, so it never updates them.
    /// </summary>
    private bool _alreadyResetPieces;
    /// <summary>
    /// True while the move-towards-target FSM is playing; ViewUpdate clears it when
    /// _isMovementAnimationRunning goes false.
    /// </summary>
    private bool _movePiece;
    /// <summary>
    /// True while queued paths remain or one is being followed; cleared only after the last path
    /// ends.
    /// </summary>
    private bool _moveAlongPath;
    /// <summary>
    /// When true, the end of a move keeps the animator bools and triggers instead of resetting
    /// them.
    /// </summary>
    private bool _ignoreGoDown;
    /// <summary>
    /// Both timers are restarted by every SetGoOutAnimation or SetGoUpAnimation call, and while
    /// either is above zero Update pauses ControllerUpdate and ViewUpdate.
    /// </summary>
    private float _goOutTimer;
    private float _goUpTimer;
    private BezierPath _currentPath;
    /// <summary>
    /// Makes sure the jumped piece is discarded or pushed only once per path.
    /// </summary>
    private bool _hasBeenPushed;
    private PEGPiece _jumpedOverPiece;
    private bool _ignorePossibleDiscardRequestOnJumpedPiece;
    /// <summary>
    /// A reset request; the next ControllerUpdate turns it into a move to initialPosition, and
    /// AnimMovePiece clears it.
    /// </summary>
    private bool _resetPosition;
    /// <summary>
    /// Paths from non-immediate MovePieceToNewHole calls, played one at a time.
    /// </summary>
    private Queue<BezierPath> pathsToTake = new Queue<BezierPath>();
    /// <summary>
    /// Sorting order given to the piece on the discard pile layer once its discard animation ends.
    /// </summary>
    private int _currentTopmost = -1;
    private Animator _animator;
    private MeshRenderer _meshRenderer;
    /// <summary>
    /// The two FSMs and their variables are looked up by the names in PEGPieceManager settings in
    /// InitView; writing these values sets up the FSM animations before their start events are
    /// sent.
    /// </summary>
    private PlayMakerFSM _fsmMoveTowardsTarget;
    private HutongGames.PlayMaker.FsmVector3 _moveTarget;
    private HutongGames.PlayMaker.FsmFloat _moveToTargetTransitionTime;
    private HutongGames.PlayMaker.FsmBool _isMovementAnimationRunning;
    private PlayMakerFSM _fsmDiscardPiece;
    private HutongGames.PlayMaker.FsmVector3 _discardTarget;
    private HutongGames.PlayMaker.FsmFloat _discardTime;
    private HutongGames.PlayMaker.FsmFloat _discardMoveUpTime;
    private HutongGames.PlayMaker.FsmFloat _discardHoldTime;
    private HutongGames.PlayMaker.FsmFloat _discardPingPongTime;
    private HutongGames.PlayMaker.FsmFloat _discardDiscardTime;
    private HutongGames.PlayMaker.FsmFloat _discardEaseToPositionTime;
    private HutongGames.PlayMaker.FsmBool _isDiscardAnimationRunning;
    private HutongGames.PlayMaker.FsmBool _isDiscardedPieceMovingToPile;

	//Initialization------------------------------------------------------------>
	public void Init()
    {
		// InitModel fetches the path mover and InitView binds the animator, renderer and FSM
		// variables, which other methods then use.
		InitModel();
		InitView();
		InitController();
		InitAudio();
	}

    protected virtual void Awake()
    {
        Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OnDisableFlagCleaning();
    }

	/// <summary>
	/// Cancels FSM animations, clears selection and stops every coroutine started with
	/// StartCoroutine here, including the idle countdown. Besides OnDisable, it runs when a reset
	/// move ends and on jumped pieces during immediate moves.
	/// </summary>
	public void OnDisableFlagCleaning()
    {
        OnDisableController();
        // If the object itself was deactivated, the animator setters return early, so only
        // isSelectedOrOut changes.
        PieceWasDeselected();
        StopAllCoroutines();
        // A piece that stays active, as after a reset or an immediate move, goes on counting down
        // to its idle animation.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(IdleCountdownTrigger());
        }
	}

    public override void OnSpawn()
    {
    }

    public override void OnDespawn()
    {
    }

    /// <summary>
    /// Stops path following, rewinds the mover to distance 0 and empties the path queue. FSM
    /// animations and _hasBeenPushed are left alone.
    /// </summary>
    public void CleanPiece()
    {
        _moveAlongPath = false;

        if (currentPathToTake != null)
        {
            currentPathToTake.move = true;
            currentPathToTake.distance = 0.0f;
            currentPathToTake.move = false;
            currentPathToTake.moveBackwards = false;
        }

        _currentPath = null;
        isMoving = false;
        _jumpedOverPiece = null;
        pathsToTake.Clear();
    }

    /// <summary>
    /// Controls the loading of all piece related audio.
    /// </summary>
    #region Audio
    private void InitAudio()
    {
        _thisAudioSource = GetComponent<AudioSource>();
    }

    private void Idle_SE()
    {
        Singleton<PEGPieceManager>.Instance.settings.idle.Play(_thisAudioSource);
    }

    private void Slide_SE()
    {
        // Unlike Idle_SE, this and the other click sounds play on shared sources held by
        // PEGPieceManager, not on this piece's own AudioSource.
        Singleton<PEGPieceManager>.Instance.settings.slide.Play(Singleton<PEGPieceManager>.Instance.slideAudioSource);
    }

    private void Click_Down_SE()
    {
        Singleton<PEGPieceManager>.Instance.settings.clickDown.Play(Singleton<PEGPieceManager>.Instance.clickDownAudioSource);
    }

    private void Click_Up_SE()
    {
        Singleton<PEGPieceManager>.Instance.settings.clickUp.Play(Singleton<PEGPieceManager>.Instance.clickUpAudioSource);
    }

    private void Click_Up_Light_SE()
    {
        Singleton<PEGPieceManager>.Instance.settings.clickUpLight.Play(Singleton<PEGPieceManager>.Instance.clickUpLightAudioSource);
    }
    #endregion

    /// <summary>
    /// Sets the was selected value to true and triggers go up and go out animations.
    /// </summary>
    public void PieceWasSelected()
    {
        // Each call restarts its wait timer, so selecting a piece pauses its controller and view
        // updates until goUpWaitTime and goOutWaitTime have passed.
        SetGoUpAnimation(true);
        SetGoOutAnimation(false);
        isSelectedOrOut = true;
    }

    /// <summary>
    /// Sets the was selected value to false and cancels any currently running go up and go out animations.
    /// </summary>
    public void PieceWasDeselected()
    {
        SetGoUpAnimation(false);
        SetGoOutAnimation(false);
        isSelectedOrOut = false;
    }

    /// <summary>
    /// Sets the needed flags to allow a trigger of the go out animation
    /// </summary>
    public void PieceGoOutAnimation()
    {
        SetGoUpAnimation(false);
        SetGoOutAnimation(true);
        isSelectedOrOut = true;
    }

    /// <summary>
    /// Moves a piece in the scene towards its final position in the board.
    /// </summary>
    public void LevelIntro()
    {
        // The target is the current position lowered by introInitialOutroFinalPositionHeight; a
        // piece starting at y = 5 with height 5 lands at y = 0.
        Vector3 offsetedPosition = gameObject.transform.position - new Vector3(0.0f, 
                                                                               Singleton<PEGPieceManager>.Instance.settings.introInitialOutroFinalPositionHeight, 
                                                                               0.0f);
        AnimMovePiece(offsetedPosition, Singleton<PEGPieceManager>.Instance.settings.LevelIntroMoveTime);
        isSelectedOrOut = true;
    }

    /// <summary>
    /// Restarts an FSM that was mid-animation by toggling it and sending Cancel before forcing
    /// Listener, but only if its own flag was set. The running flags are cleared in any case so
    /// isMoving goes false next Update.
    /// </summary>
    public void OnDisableController()
    {
        SetBackToBoardLayer();

        if (_discardPiece)
        {
            _fsmDiscardPiece.enabled = false;
            _fsmDiscardPiece.enabled = true;
            _fsmDiscardPiece.SendEvent("Cancel");
            _fsmDiscardPiece.SetState("Listener");
        }

        _discardPiece = false;
        _alreadyResetPieces = false;
        _isDiscardedPieceMovingToPile.Value = false;

        if (_movePiece)
        {
            _fsmMoveTowardsTarget.enabled = false;
            _fsmMoveTowardsTarget.enabled = true;
            _fsmMoveTowardsTarget.SendEvent("Cancel");
            _fsmMoveTowardsTarget.SetState("Listener");
        }

        _movePiece = false;
        _isDiscardAnimationRunning.Value = false;
        _isMovementAnimationRunning.Value = false;
    }

    /// <summary>
    /// Moves a piece from its current position towards the discard pile.
    /// </summary>
    public void LevelOutro()
    {
        // Rises by the intro height instead of going to a pile slot. DiscardRequest is not called,
        // so the piece is not registered on the pile; the pile count only serves as its sorting
        // order.
        Vector3 offsetedPosition = gameObject.transform.position + new Vector3(0.0f,
                                                                               Singleton<PEGPieceManager>.Instance.settings.introInitialOutroFinalPositionHeight, 
                                                                               0.0f);
        // AnimDiscardPiece sets the other discard times from settings but not this one, so the
        // outro time set here is kept.
        _discardTime.Value = Singleton<PEGPieceManager>.Instance.settings.LevelOutroMoveTime;
        AnimDiscardPiece(offsetedPosition, Singleton<DiscardPileManager>.Instance.discardedPieces.Count, true);
        isSelectedOrOut = true;
    }

    //These methods reflect what happens when a piece is sent to the discard pile. 
    public void PieceWasDiscarded(bool wasDiscardedImmediately = false)
    {
        // The normal path registers the piece, gets its pile position from DiscardRequest, and
        // uses the pile count as its sorting order.
        if (!wasDiscardedImmediately)
        {
            Vector3 newPosition = Singleton<DiscardPileManager>.Instance.DiscardRequest(this);

            AnimDiscardPiece(newPosition, Singleton<DiscardPileManager>.Instance.discardedPieces.Count);
            isSelectedOrOut = true;
        }
        else
        {
            // The count test comes first because Peek on an empty collection throws. The piece is
            // registered only if it is not already the Peek element, so a repeated call does not
            // add it twice.
            if (Singleton<DiscardPileManager>.Instance.discardedPieces.Count == 0 ||
                !this.Equals(Singleton<DiscardPileManager>.Instance.discardedPieces.Peek()))
            {
                Singleton<DiscardPileManager>.Instance.DiscardRequest(this);
            }

            // Placed directly with no animation, and the rest of the pile is then updated at once.
            transform.position = Singleton<DiscardPileManager>.Instance.GetDiscardPosition(Singleton<DiscardPileManager>.Instance.discardedPieces.Count,
                                                                                           Singleton<DiscardPileManager>.Instance.discardedPieces.Count);
            Singleton<DiscardPileManager>.Instance.UpdateDiscardPositions(true);
        }
    }

    //This method is mainly used when a level reset takes place. It moves the pieces to their new respective position in the discard pile.
    public void UpdateDiscardPosition(Vector3 newPosition, bool updateImmediately = false)
    {
        if (updateImmediately)
        {
            transform.position = newPosition;
            PieceGoOutAnimation();
        }
        
        // Runs even after an immediate snap, in which case the move covers no distance.
        // ignoreGoDown is true, so at the end ViewUpdate leaves the go-out pose that
        // PieceGoOutAnimation set.
        AnimMovePiece(newPosition, Singleton<PEGPieceManager>.Instance.settings.MoveTransitionTime, true);
    }

    //This method is mainly used when a undo move is made. It moves the piece from the discard pile back to the board.
    public void MovePieceFromDiscardPileToPosition(Vector3 oldBoardPosition, PEGPiece toCheck)
    {
        Singleton<DiscardPileManager>.Instance.RestoreLastDiscardedPieceLocally(toCheck);
        isSelectedOrOut = false;
        SetBackToBoardLayer();
        // Draws the returning piece above still board pieces instead of at the stillPieces order
        // that SetBackToBoardLayer just set.
        _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.topmostPiece;

        if (_discardPiece)
        {
            _fsmDiscardPiece.enabled = false;
            _fsmDiscardPiece.enabled = true;
            _fsmDiscardPiece.SendEvent("Cancel");
            _fsmDiscardPiece.SetState("Listener");
        }

        _discardPiece = false;
        _alreadyResetPieces = false;
        _isDiscardedPieceMovingToPile.Value = false;

        if(_movePiece)
        {
            _fsmMoveTowardsTarget.enabled = false;
            _fsmMoveTowardsTarget.enabled = true;
            _fsmMoveTowardsTarget.SendEvent("Cancel");
            _fsmMoveTowardsTarget.SetState("Listener");
        }

        _movePiece = false;
        _isDiscardAnimationRunning.Value = false;
        _isMovementAnimationRunning.Value = false;
        SetGoOutAnimation(true);
        // ignoreGoDown stays false, so when the move ends ViewUpdate resets the go-up, go-out,
        // idle and pushed states and the piece settles in its hole.
        AnimMovePiece(oldBoardPosition, Singleton<PEGPieceManager>.Instance.settings.FromDiscardToBoardMoveTime);
    }

    /// <summary>
    /// Moves a piece from its current position to a new hole in the board. If it jumps a piece it sends the jumped piece to the discard pile.
    /// </summary>
    /// <param name="pathToTake">The path to take</param>
    /// <param name="jumpedOverPiece">The jumped over piece</param>
    /// <param name="ignorePossibleDiscardRequestOnJumpedPiece">Should it ignore the possible discard request on the jumped over piece</param>
    /// <param name="moveImmediately">Should it move the current piece immediately?</param>
    public void MovePieceToNewHole(BezierPath pathToTake,
                                            PEGPiece jumpedOverPiece,
                                            bool ignorePossibleDiscardRequestOnJumpedPiece = false,
                                            bool moveImmediately = false,
                                            bool isUndo = false,
                                            Move moveMade = null)
    {
        CallIdleAnimation(true);
        SetGoOutAnimation(true);
        _ignorePossibleDiscardRequestOnJumpedPiece = ignorePossibleDiscardRequestOnJumpedPiece;
        _jumpedOverPiece = jumpedOverPiece;

        // jumpedOverPiece is dereferenced on both branches, here or halfway along the path, so it
        // must not be null; moveMade must be non-null when the two types match.
        if (moveImmediately)
        {
            pathsToTake.Clear();
            currentPathToTake.path = pathToTake;
            currentPathToTake.move = true;
            // distance is set to the full path length, the end point, with move switched off
            // afterwards, so the piece is left at the destination at once.
            currentPathToTake.distance = currentPathToTake.path.length;
            currentPathToTake.moveBackwards = false;
            currentPathToTake.move = false;
            _hasBeenPushed = false;
            _movePiece = false;
            _discardPiece = false;
            PieceWasDeselected();
            _moveAlongPath = false;
            _isMovementAnimationRunning.Value = false;
            _isDiscardAnimationRunning.Value = false;
            _isDiscardedPieceMovingToPile.Value = false;

            // On undo the jumped piece is only put back at the jumped hole. Otherwise it is
            // discarded instantly from the jumped hole and stays on the discard pile.
            if (_jumpedOverPiece.pieceType == pieceType)
            {
                if (isUndo)
                {
                    _jumpedOverPiece.OnDisableFlagCleaning();
                    _jumpedOverPiece.PieceWasDeselected();
                    _jumpedOverPiece.transform.position = moveMade.jumpedPosition.transform.position;
                }
                else
                {
                    _jumpedOverPiece.OnDisableFlagCleaning();
                    _jumpedOverPiece.PieceGoOutAnimation();
                    _jumpedOverPiece.transform.position = moveMade.jumpedPosition.transform.position;
                    _jumpedOverPiece.PieceWasDiscarded(true);
                }
            }
        }
        else
        {
            // Queued rather than started: ControllerUpdate takes the next path only when none is
            // active, so calls made during a move play one after another.
            pathsToTake.Enqueue(pathToTake);
            _moveAlongPath = true;
        }
    }

    public void SetBackToBoardLayer()
    {
        _meshRenderer.sortingLayerName = Singleton<SortingOrderManager>.Instance.settings.boardAndPiecesLayer;
        _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.stillPieces;
    }

    public void AnimResetPosition()
    {
        SetBackToBoardLayer();

        // Unity's Vector3 == is approximate. A piece already at its start draws one step below
        // other still pieces, but only until the reset move starts, because AnimMovePiece then
        // sets topmostPiece.
        if (initialPosition == gameObject.transform.position)
        {
            _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.stillPieces - 1;
        }

        // The move itself starts in ControllerUpdate. SetGoOutAnimation below restarts the go-out
        // timer, so the reset begins about goOutWaitTime seconds later, and until then this flag
        // keeps the idle animation off.
        _resetPosition = true;

        if (_discardPiece)
        {
            _fsmDiscardPiece.enabled = false;
            _fsmDiscardPiece.enabled = true;
            _fsmDiscardPiece.SendEvent("Cancel");
            _fsmDiscardPiece.SetState("Listener");
        }

        _discardPiece = false;
        _alreadyResetPieces = false;
        _isDiscardedPieceMovingToPile.Value = false;

        if (_movePiece)
        {
            _fsmMoveTowardsTarget.enabled = false;
            _fsmMoveTowardsTarget.enabled = true;
            _fsmMoveTowardsTarget.SendEvent("Cancel");
            _fsmMoveTowardsTarget.SetState("Listener");
        }

        _movePiece = false;
        _isDiscardAnimationRunning.Value = false;
        _isMovementAnimationRunning.Value = false;
        SetGoOutAnimation(true);
    }

    public void SyncSelectedPieceOnLevelReset()
    {
        SetGoOutAnimation(true);
    }

#region Controller
    private void InitController()
    {
        // Started in Awake and stopped in OnDisable (and restarted by OnDisableFlagCleaning on an
        // active piece). Re-enabling the object does not restart it.
        StartCoroutine(IdleCountdownTrigger());
    }

    /// <summary>
    /// Always run this coroutine that sends an Idle Trigger after certain time.
    /// While not moving, selected or resetting.
    /// </summary>
    public IEnumerator IdleCountdownTrigger()
    {
        // Uses unscaled delta, so the countdown also runs with Time.timeScale at 0.
        CountdownTimer countdown = new CountdownTimer(Singleton<PEGPieceManager>.Instance.settings.idleWaitTime);

        while (true)
        {
            // IsCountdownOver comes first in the test, so it is called every frame, even while the
            // piece is selected, moving or resetting.
            if (countdown.IsCountdownOver(Time.unscaledDeltaTime, Singleton<PEGPieceManager>.Instance.settings.idleWaitTime) &&
                 !isSelectedOrOut && !isMoving && !_resetPosition)
            {
                CallIdleAnimation();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Controls the main part of the game mechanics
    /// </summary>
    private void ControllerUpdate()
    {
        if(_resetPosition)
        {
            // AnimMovePiece clears _resetPosition, so this request starts only one move.
            AnimMovePiece(initialPosition, Singleton<PEGPieceManager>.Instance.settings.ResetPositionMoveTime);
        }

        if (_moveAlongPath)
        {
            if (_currentPath == null && pathsToTake.Count > 0) 
            {
                _currentPath = pathsToTake.Dequeue();
                _meshRenderer.sortingLayerName = Singleton<SortingOrderManager>.Instance.settings.boardAndPiecesLayer;
                _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.topmostPiece;
                // Scales by the paths still queued after this dequeue: with MoveTransitionTime 0.5
                // and two paths left, 0.5 × 2 × 1.5 = 1.5; with none left it stays 0.5, so earlier
                // hops in a chain take longer.
                currentPathToTake.transitionTime = Singleton<PEGPieceManager>.Instance.settings.MoveTransitionTime * (pathsToTake.Count > 0 ? pathsToTake.Count * 1.5f : 1.0f);
                currentPathToTake.move = false;
                currentPathToTake.path = _currentPath;
                currentPathToTake.distance = 0.0f;
                currentPathToTake.moveBackwards = false;
                currentPathToTake.move = true;
                _hasBeenPushed = false;
            }

            if (_currentPath != null)
            {
                // A path counts as finished once distance is within 0.01 of its length.
                if (Math.Abs(currentPathToTake.distance - currentPathToTake.path.length) > 0.01f) 
                {
                    // For a path of length 4, the jumped piece is handled on the first frame with
                    // distance above 2.
                    if (!_hasBeenPushed && currentPathToTake.distance > currentPathToTake.path.length / 2.0f)
                    {
                        // With the ignore flag set, even a same-type jumped piece is only pushed,
                        // not discarded.
                        if (!_ignorePossibleDiscardRequestOnJumpedPiece && _jumpedOverPiece.pieceType == this.pieceType) 
                        {
                            _jumpedOverPiece.OnDisableController();
                            _jumpedOverPiece.PieceWasDiscarded();
                        }
                        else 
                        {
                            _jumpedOverPiece.CallPushedAnimation();
                        }
                        _hasBeenPushed = true;
                    }

                } 
                else 
                {
                    currentPathToTake.distance = currentPathToTake.path.length;
                    currentPathToTake.move = false;
                    currentPathToTake.path = null;
                    // The undo/redo move is cleared on MovementManager at the end of every path,
                    // not only the last.
                    Singleton<MovementManager>.Instance.currentUndoRedoMove = null;
                    _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.stillPieces;
                    _currentPath = null;

                    // The piece is deselected and path mode ends only after the last queued path,
                    // so a chain stays selected between hops.
                    if (pathsToTake.Count == 0)
                    {
                        PieceWasDeselected();
                        _moveAlongPath = false;
                    }
                }
            }
        }
    }
#endregion

	// Update is called once per frame
	void Update ()
	{
		isMoving = this._moveAlongPath || _isMovementAnimationRunning.Value || _isDiscardAnimationRunning.Value || _isDiscardedPieceMovingToPile.Value;
		ViewUpdateTimers();

        // While either timer is positive, controller and view logic both pause, including the
        // start of queued paths and the end of animations.
        if (AreStillAnimationsRunning)
        {
            return;
        }

        this.ControllerUpdate();
        this.ViewUpdate();
	}

	#region Model
	public void InitModel()
    {
        id = -1;
        discardID = -1;
        isSelectedOrOut = false;
        initialPosition = Vector3.zero;
        // Configures the mover to update on Update with normal time, starting stopped at distance
        // 0 with a 1 s transition.
        currentPathToTake = GetComponent<MoveAlongPathWithSpeed>();
        currentPathToTake.transitionTime = 1.0f;
        currentPathToTake.distance = 0.0f;
        currentPathToTake.move = false;
        currentPathToTake.updateMode = global::CydaLin.UpdateMode.Update;
        currentPathToTake.timeMode = global::CydaLin.TimeMode.Normal;
    }

    private bool AreStillAnimationsRunning
    {
        get
        {
            return _goOutTimer > 0.0f || _goUpTimer > 0.0f; 
        }
    }
#endregion

#region View
    private void InitView()
    {
        _animator = this.gameObject.GetComponent<Animator>();
        _meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        PlayMakerFSM[] components = this.gameObject.GetComponents<PlayMakerFSM>();

        foreach (PlayMakerFSM fsm in components)
        {
            // Components are matched by FsmName, and a later match replaces an earlier one. If
            // either FSM is missing, the variable lookups below throw.
            if (fsm.FsmName.Equals(Singleton<PEGPieceManager>.Instance.settings.fsmNameMoveTowardsTarget))
            {
                _fsmMoveTowardsTarget = fsm;
            }
            else if (fsm.FsmName.Equals(Singleton<PEGPieceManager>.Instance.settings.fsmNameDiscardPiece))
            {
                _fsmDiscardPiece = fsm;
            }
        }

        _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.stillPieces;
        _meshRenderer.sortingLayerName = Singleton<SortingOrderManager>.Instance.settings.boardAndPiecesLayer;
        _moveTarget = _fsmMoveTowardsTarget.FsmVariables.GetFsmVector3(Singleton<PEGPieceManager>.Instance.settings.fsmMoveTowardsV3Target);
        _discardTarget = _fsmDiscardPiece.FsmVariables.GetFsmVector3(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardV3Target);
        _discardTime = _fsmDiscardPiece.FsmVariables.GetFsmFloat(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardFloatDiscardTime);
        _isDiscardAnimationRunning = _fsmDiscardPiece.FsmVariables.GetFsmBool(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardBoolIsAnimationRunning);
        _isDiscardedPieceMovingToPile = _fsmDiscardPiece.FsmVariables.GetFsmBool(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardBoolIsMovingToPile);
        _isMovementAnimationRunning = _fsmMoveTowardsTarget.FsmVariables.GetFsmBool(Singleton<PEGPieceManager>.Instance.settings.fsmMoveTowardsTargetBoolIsAnimationRunning);
        _moveToTargetTransitionTime = _fsmMoveTowardsTarget.FsmVariables.GetFsmFloat(Singleton<PEGPieceManager>.Instance.settings.fsmMoveTowardsFloatMovementTime);
        _discardMoveUpTime = _fsmDiscardPiece.FsmVariables.GetFsmFloat(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardMoveUp);
        _discardHoldTime = _fsmDiscardPiece.FsmVariables.GetFsmFloat(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardHold);
        _discardPingPongTime = _fsmDiscardPiece.FsmVariables.GetFsmFloat(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardPingPong);
        _discardDiscardTime = _fsmDiscardPiece.FsmVariables.GetFsmFloat(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardDiscard);
        _discardEaseToPositionTime = _fsmDiscardPiece.FsmVariables.GetFsmFloat(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardEaseToPosition);
    }

    /// <summary>
    /// Restarts the discard FSM, writes the target and all phase times, then sends the start event.
    /// currentTopmostDiscardID becomes the pile sorting order applied when the animation ends.
    /// </summary>
    private void AnimDiscardPiece(Vector3 target, int currentTopmostDiscardID, bool isThisDiscardOutro = false)
    {
        CallIdleAnimation(true);
        _discardPiece = false;
        _fsmDiscardPiece.enabled = false;
        _fsmDiscardPiece.enabled = true;
        _fsmDiscardPiece.SendEvent("Cancel");
        _fsmDiscardPiece.SetState("Listener");
        _isDiscardedPieceMovingToPile.Value = false;
        _isDiscardAnimationRunning.Value = false;
        _alreadyResetPieces = true;
        _discardTarget.Value = target;
        _currentTopmost = currentTopmostDiscardID;

        _discardPiece = true;
        _alreadyResetPieces = isThisDiscardOutro;

        SetGoOutAnimation(true);
        _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.discardedPieces;
        _discardMoveUpTime.Value = Singleton<PEGPieceManager>.Instance.settings.FsmDiscardMoveUpTime;
        _discardHoldTime.Value = Singleton<PEGPieceManager>.Instance.settings.FsmDiscardHoldTime;
        _discardPingPongTime.Value = Singleton<PEGPieceManager>.Instance.settings.FsmDiscardPingPongTime;
        _discardDiscardTime.Value = Singleton<PEGPieceManager>.Instance.settings.FsmDiscardDiscardTime;
        _discardEaseToPositionTime.Value = Singleton<PEGPieceManager>.Instance.settings.FsmDiscardEaseToPositionTime;
        _fsmDiscardPiece.SendEvent(Singleton<PEGPieceManager>.Instance.settings.fsmDiscardPieceEvent);
    }

	private void AnimMovePiece(Vector3 targetPosition, float transitionTime, bool ignoreGoDownAnimation = false)
    {
        CallIdleAnimation(true);
        _movePiece = false;
        _fsmMoveTowardsTarget.enabled = false;
        _fsmMoveTowardsTarget.enabled = true;
        _fsmMoveTowardsTarget.SendEvent("Cancel");
        _fsmMoveTowardsTarget.SetState("Listener");
        _isMovementAnimationRunning.Value = false;
        _moveToTargetTransitionTime.Value = transitionTime;

        _movePiece = true;
        _ignoreGoDown = ignoreGoDownAnimation;
        _moveTarget.Value = targetPosition;
        _fsmMoveTowardsTarget.SendEvent(Singleton<PEGPieceManager>.Instance.settings.fsmMoveTowardsTargetEvent);
        // Set here so the next ViewUpdate does not find _movePiece with the flag still false and
        // end the move at once.
        _isMovementAnimationRunning.Value = true;
        _meshRenderer.sortingLayerName = Singleton<SortingOrderManager>.Instance.settings.boardAndPiecesLayer;
        _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.topmostPiece;

        if (_resetPosition)
        {
            // Started through Timing, not StartCoroutine, so the StopAllCoroutines inside
            // OnDisableFlagCleaning does not stop this cleanup.
            MovementEffects.Timing.RunCoroutine(IECleanFlagsOnReset());
            _resetPosition = false;
        }
    }

    /// <summary>
    /// Waits at least two frames and then until the move flag drops, and only then clears the
    /// remaining flags and selection after a reset.
    /// </summary>
    private IEnumerator<float> IECleanFlagsOnReset()
    {
        yield return MovementEffects.Timing.WaitForOneFrame;
        yield return MovementEffects.Timing.WaitForOneFrame;

        while (_isMovementAnimationRunning.Value)
        {
            yield return MovementEffects.Timing.WaitForOneFrame;
        }

        OnDisableFlagCleaning();
        yield break;
    }
    
    protected void CallIdleAnimation(bool cancelIdleRequest = false)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        // Cancelling clears a pending idle trigger so it cannot fire while the piece is moving.
        if (cancelIdleRequest) 
        {
            _animator.ResetTrigger(Singleton<PEGPieceManager>.Instance.settings.idleParameterName);
        } 
        else 
        {
            _animator.SetTrigger(Singleton<PEGPieceManager>.Instance.settings.idleParameterName);
        }
    }

    protected void CallPushedAnimation(bool cancelPushRequest = false) 
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (cancelPushRequest) 
        {
            _animator.ResetTrigger(Singleton<PEGPieceManager>.Instance.settings.pushedParameterName);
        }
        else
        {
            _animator.SetTrigger(Singleton<PEGPieceManager>.Instance.settings.pushedParameterName);
        }
    }

    protected void SetGoUpAnimation(bool value) {
        if (!gameObject.activeSelf)
        {
            return;
        }

        // The timer restarts for false as well, so deselecting also pauses controller and view
        // updates for goUpWaitTime.
        _goUpTimer = Singleton<PEGPieceManager>.Instance.settings.goUpWaitTime;
        _animator.SetBool(Singleton<PEGPieceManager>.Instance.settings.goUpParameterName, value);
    }

    protected void SetGoOutAnimation(bool value)
        {
        if (!gameObject.activeSelf)
        {
            return;
        }

        _goOutTimer = Singleton<PEGPieceManager>.Instance.settings.goOutWaitTime;
        _animator.SetBool(Singleton<PEGPieceManager>.Instance.settings.goOutParameterName, value);
        }

    public void SetOnBoardLayer(int layerPosition)
    {
        _meshRenderer.sortingLayerName = Singleton<SortingOrderManager>.Instance.settings.boardAndPiecesLayer;
        _meshRenderer.sortingOrder = layerPosition;
    }

    private void ViewUpdateTimers()
    {
        // Uses scaled deltaTime, so with Time.timeScale at 0 these timers never run out and the
        // controller and view stay paused.
        _goOutTimer -= Time.deltaTime;
        _goUpTimer -= Time.deltaTime;
    }

    private void ViewUpdate()
    {
        if (_discardPiece)
        {
            // Once the FSM reports the piece heading to the pile, the rest of the pile is updated
            // a single time for this discard.
            if (!_alreadyResetPieces && _isDiscardedPieceMovingToPile.Value)
            {
                Singleton<DiscardPileManager>.Instance.UpdateDiscardPositions();
                _alreadyResetPieces = true;
            }

            // When the discard animation flag is down, the piece moves to the discard pile layer
            // at its pile order and the discard is finished.
            if (!_isDiscardAnimationRunning.Value)
            {
                _meshRenderer.sortingLayerName = Singleton<SortingOrderManager>.Instance.settings.discardPileLayer;
                _meshRenderer.sortingOrder = _currentTopmost;
                _isMovementAnimationRunning.Value = false;
                _discardPiece = false;
            }
        }

        if (_movePiece && !_isMovementAnimationRunning.Value) //Force pieces to ignore animation values
        {
            // Resets every animator state so the piece settles; calling SetGoUp and SetGoOut here
            // restarts their timers, pausing updates once more.
            if (!_ignoreGoDown)
            {
                CallIdleAnimation(true);
                CallPushedAnimation(true);
                SetGoUpAnimation(false);
                SetGoOutAnimation(false);
            }

            _meshRenderer.sortingOrder = Singleton<SortingOrderManager>.Instance.settings.stillPieces;
            _movePiece = false;
        }
    }
#endregion
}
