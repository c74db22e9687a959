/*
 * Holds one peg board's holes, decides when its level counts as cleared, and drives the PlayMaker
 * state machines that animate the board and its undo, reset and redo buttons. Awake binds FSM
 * variables, looked up by names from BoardManager settings, into private fields. The Anim methods
 * later write durations, targets and overshoot into those variables and send an event to start
 * each animation. UpdateTargetColorCount records whether the board held only one color, and
 * IsBoardCleared reads those flags, so it has to run once pieces are placed. Positions are kept as
 * offsets and turned into world positions from the board's transform.
 */
using HutongGames.PlayMaker;
using Sakura.Core;
using Sakura.Core.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Board : APooledObject
{
    #region Enums

    [Serializable]
    public enum BoardType
    {
        /// <summary>
        /// Unity stores enum fields by their integer value, so the explicit numbers keep serialized
        /// BoardType fields, such as LevelSO.levelBoard, pointing at the same shape if members are
        /// added or reordered.
        /// </summary>
        Undefined = 0,
        Triangle = 1,
        Star = 2,
        Square = 3,
        DoubleDiamond = 4,
        Circle = 5,
        Hexagon = 6,
        Cross = 7, 
        Line = 8
    }

    #endregion

    /// <summary>
    /// Set while playing; CancelSelection reads it to decide whether there is a selection to clear.
    /// </summary>
    [Header("Runtime Definable")]
    [ReadOnly]
    public BoardHole currentlySelected;

    //This variables are used to check if the game has reached the end.. when the end is reached, we check if these variables still hold true to confirm the win.
    protected bool onlyRedPiecesOnBoard;
    protected bool onlyBluePiecesOnBoard;


    [Header("Pre-Defined")]
    public BoardType boardType;
    /// <summary>
    /// Reference to the object that contains the image of the board. This is neccesary to find the sizes and pixel per unit to calculate the offset correctly.
    /// </summary>
    public SpriteRenderer boardImage;

    public Canvas levelSelectionButtonsCanvas;
    /// <summary>
    /// Canvas that is the parent of the left level buttons. (Header, body, footer)
    /// </summary>
    public Canvas levelButtonsCanvas;
    /// <summary>
    /// Reference to the level numbers handler to be able to change the values from the entire board if necessary.
    /// </summary>
    public LevelNumbersHandler levelNumbersHandler;


    [HideInInspector]
    public List<BoardHole> boardHoles;
    public float boardImageOffset;

    [Header("Pre-Defined - Positions")]
    /// <summary>
    /// Where is the game settings button positioned relative to the center of the board.
    /// </summary>
    public Vector3 settingsButtonOffsetPosition = new Vector3(8.75f, 4.75f, 0);
    /// <summary>
    /// Where is the game go back button positioned relative to the center of the board.
    /// </summary>
    public Vector3 goBackButtonOffsetPosition = new Vector3(-8.75f, 4.75f, 0);
    /// <summary>
    /// Where is the levels cleared legend positioned relative to the center of the board.
    /// </summary>
    public Vector3 levelsClearedLegendOffsetPosition = new Vector3(8.75f, -4.15f, 0);
    public Vector3 discardManagerFarLeft = new Vector3(-4.7f, 3.85f, 0);
    public Vector3 discardManagerFarRight = new Vector3(4.7f, 3.85f, 0);
    /// <summary>
    /// Relative camera Position to the game board.
    /// </summary>
    public Vector3 relativeCameraPosition = new Vector3(0, 0.3f, -1);
    /// <summary>
    /// Relative camera projection size to the game board.
    /// </summary>
    public float cameraProjectionSize = 5.5f;
    
    [SerializeField]
    private Vector3 _lockPosition = new Vector3(0, -4.4f, 0);
    /// <summary>
    /// World position made of the serialized offset plus the board's current position, e.g. a board
    /// at (10, 0, 0) gives (10, -4.4, 0) with the default offset.
    /// </summary>
    public Vector3 LockPosition
    {
        get { return _lockPosition + gameObject.transform.position; }
    }
    
    [SerializeField]
    private Vector3 _undoResetRedoPosition = new Vector3(-0.08f, -0.11f, 0);
    /// <summary>
    /// Position where the undo - reset - redo buttons will move to when playing.
    /// </summary>
    public Vector3 UndoResetRedoButtonPosition
    {
        get
        {
            // Recomputed on every read, so it follows the board while it moves.
            return gameObject.transform.position + _undoResetRedoPosition;
        }
    }

    /// <summary>
    /// Position for the next and previous level buttons in the local space.
    /// </summary>
    public float nextPreviousButtonXOffset = 1.5f;
    [Header("Pre-Defined - Positions - Next/Previous Level Buttons")]
    public float nextPreviousButtonYOffset;

    [Header("Pre-Defined - Buttons")]
    public Canvas undoRedoCanvas;

    public PlayMakerFSM undoButton;
    public PlayMakerFSM resetButton;
    public PlayMakerFSM redoButton;

    /// <summary>
    /// The board's own FSM for intro and outro, chosen by name in InitFSMValues; the FsmFloat and
    /// FsmVector3 fields below are handles to FSM variables, so setting their Value changes what
    /// the FSMs read.
    /// </summary>
    private PlayMakerFSM _introOutroAnimation;
    private FsmFloat _introOutroMovementTime;
    private FsmVector3 _introOutroTargetPosition;
    private FsmVector3 _introOutroOvershoot;
    private FsmFloat _introOutroOffsetCorrectionTime;

    /// <summary>
    /// One handle per button FSM for each intro stage; SetAnimButtonIntroTimes writes all of them.
    /// </summary>
    private FsmFloat _introUndoButtonIntroMoveUpTime;
    private FsmFloat _introRedoButtonIntroMoveUpTime;
    private FsmFloat _introResetButtonIntroMoveUpTime;

    private FsmFloat _introUndoButtonIntroOffsetCorrectionTime;
    private FsmFloat _introRedoButtonIntroOffsetCorrectionTime;
    private FsmFloat _introResetButtonIntroOffsetCorrectionTime;

    private FsmFloat _introUndoIntroMoveToTheSideTime;
    private FsmFloat _introRedoIntroMoveToTheSideTime;
    private FsmFloat _introResetIntroMoveToTheSideTime;

    /// <summary>
    /// One handle per button FSM for each outro stage; SetAnimButtonOutroTimes writes all of them.
    /// </summary>
    private FsmFloat _outroUndoButtonOutroMoveToTheCenter;
    private FsmFloat _outroRedoButtonOutroMoveToTheCenter;
    private FsmFloat _outroResetButtonOutroMoveToTheCenter;
    private FsmFloat _outroUndoButtonOutroOffsetCorrectionTime;
    private FsmFloat _outroRedoButtonOutroOffsetCorrectionTime;
    private FsmFloat _outroResetButtonOutroOffsetCorrectionTime;
    private FsmFloat _outroUndoButtonOutroMoveDownTime;
    private FsmFloat _outroRedoButtonOutroMoveDownTime;
    private FsmFloat _outroResetButtonOutroMoveDownTime;

    /// <summary>
    /// Bound in InitFSMValues to the board FSM's running flag; the attribute only stops editing in
    /// the inspector.
    /// </summary>
    [ReadOnly]
    public FsmBool isBoardAnimationRunning;
    /// <summary>
    /// Bound to the undo button's FSM only, so it reflects that one button's animation.
    /// </summary>
    [ReadOnly]
    public FsmBool isButtonAnimationRunning;
    
    public List<LevelClearedAnimationInformation> levelClearedAnimations = new List<LevelClearedAnimationInformation>();
    
    #region Properties

    /// <summary>
    /// Counts remaining blue and red pieces, skipping empty holes. Cleared means one red and one
    /// blue left, or a single piece of the color that was alone when UpdateTargetColorCount last
    /// ran. E.g. after a count of 6 red and 0 blue, the board is cleared at 1 red; after a mixed
    /// count, 1 red and 0 blue is not cleared.
    /// </summary>
    public bool IsBoardCleared
    {
        get
        {
            int blueCount = 0;
            int redCount = 0;
            foreach (BoardHole hole in boardHoles)
            {
                if (hole.currentPEGPiece == null)
                    continue;

                if (hole.currentPEGPiece.pieceType == PEGPiece.PieceType.Blue)
                    ++blueCount;
                else if (hole.currentPEGPiece.pieceType == PEGPiece.PieceType.Red)
                    ++redCount;
            }
            return (redCount == 1 && blueCount == 1) || (redCount == 1 && onlyRedPiecesOnBoard) || (blueCount == 1 && onlyBluePiecesOnBoard);
        }
    }
    /// <summary>
    /// Built once in Awake from relativeCameraPosition and cameraProjectionSize, so later changes
    /// to those fields are not seen here.
    /// </summary>
    private NewCameraPosition cameraSettings;
    public NewCameraPosition BoardCameraSettings
    {
        get { return cameraSettings; }
    }
    #endregion
    
    #region Helper Functions
    /// <summary>
    /// Linear scan that returns the first hole with the id, or null when none matches.
    /// </summary>
    public BoardHole FindHoleWithID(int idToFind)
    {
        foreach (BoardHole hole in boardHoles)
        {
            if (hole.id == idToFind)
                return hole;
        }
        return null;
    }
    #endregion

    #region Class Functions

    /// <summary>
    /// Sets movement time, overshoot and its correction time from BoardManager settings, then the
    /// target, and only then fires the shared intro/outro event so the FSM starts with all values
    /// in place.
    /// </summary>
    public void AnimIntro(Vector3 targetPosition)
    {
        // Forces the FSM into its Listener state, whatever state it was in, so the event sent
        // below is handled from there.
        _introOutroAnimation.SetState("Listener");

        _introOutroMovementTime.Value = BoardManager.Instance.settings.IntroTime;
        _introOutroOvershoot.Value = BoardManager.Instance.settings.overshootPosition;
        _introOutroOffsetCorrectionTime.Value = BoardManager.Instance.settings.OvershootCorrectionTime;

        _introOutroTargetPosition.Value = targetPosition;
        _introOutroAnimation.SendEvent(BoardManager.Instance.settings.fsmIntroOutroEvent);
    }
    /// <summary>
    /// Each duration is the base setting divided by AnimationSpeedFactor, so a factor of 2 turns a
    /// 0.6 s move-up into 0.3 s, and a factor of 0 gives infinite durations. All three buttons get
    /// identical values.
    /// </summary>
    private void SetAnimButtonIntroTimes()
    {
        float animSpeedFactor = BoardManager.Instance.settings.AnimationSpeedFactor;

        _introUndoButtonIntroMoveUpTime.Value = BoardManager.Instance.settings.buttonMoveUpTime / animSpeedFactor;
        _introRedoButtonIntroMoveUpTime.Value = BoardManager.Instance.settings.buttonMoveUpTime / animSpeedFactor;
        _introResetButtonIntroMoveUpTime.Value = BoardManager.Instance.settings.buttonMoveUpTime / animSpeedFactor;

        _introUndoButtonIntroOffsetCorrectionTime.Value = BoardManager.Instance.settings.buttonIntroOffsetCorrectionTime / animSpeedFactor;
        _introRedoButtonIntroOffsetCorrectionTime.Value = BoardManager.Instance.settings.buttonIntroOffsetCorrectionTime / animSpeedFactor;
        _introResetButtonIntroOffsetCorrectionTime.Value = BoardManager.Instance.settings.buttonIntroOffsetCorrectionTime / animSpeedFactor;

        _introUndoIntroMoveToTheSideTime.Value = BoardManager.Instance.settings.buttonMoveToTheSideTime / animSpeedFactor;
        _introRedoIntroMoveToTheSideTime.Value = BoardManager.Instance.settings.buttonMoveToTheSideTime / animSpeedFactor;
        _introResetIntroMoveToTheSideTime.Value = BoardManager.Instance.settings.buttonMoveToTheSideTime / animSpeedFactor;
    }
    /// <summary>
    /// Writes the button times first so the button FSMs read them when the intro event arrives.
    /// </summary>
    public void AnimButtonIntro()
    {
        SetAnimButtonIntroTimes();
        // Stores the buttons' world position in the board FSM's target variable.
        _introOutroTargetPosition.Value = UndoResetRedoButtonPosition;
        undoButton.SendEvent(BoardManager.Instance.settings.fsmButtonIntroEvent);
        resetButton.SendEvent(BoardManager.Instance.settings.fsmButtonIntroEvent);
        redoButton.SendEvent(BoardManager.Instance.settings.fsmButtonIntroEvent);
    }

    /// <summary>
    /// Reuses the intro/outro event with OutroTime, no overshoot and zero correction time; no
    /// target is written, so the FSM uses whatever target was set last.
    /// </summary>
    public void AnimOutro()
    {
        _introOutroAnimation.SetState("Listener");

        _introOutroMovementTime.Value = BoardManager.Instance.settings.OutroTime;
        _introOutroOvershoot.Value = Vector3.zero;
        _introOutroOffsetCorrectionTime.Value = 0f;
        _introOutroAnimation.SendEvent(BoardManager.Instance.settings.fsmIntroOutroEvent);
    }
    private void SetAnimButtonOutroTimes()
    {
        float animSpeedFactor = BoardManager.Instance.settings.AnimationSpeedFactor;

        _outroUndoButtonOutroMoveToTheCenter.Value = BoardManager.Instance.settings.buttonMoveToTheCenterTime / animSpeedFactor;
        _outroRedoButtonOutroMoveToTheCenter.Value = BoardManager.Instance.settings.buttonMoveToTheCenterTime / animSpeedFactor;
        _outroResetButtonOutroMoveToTheCenter.Value = BoardManager.Instance.settings.buttonMoveToTheCenterTime / animSpeedFactor;

        _outroUndoButtonOutroOffsetCorrectionTime.Value = BoardManager.Instance.settings.buttonOutroOffsetCorrectionTime / animSpeedFactor;
        _outroRedoButtonOutroOffsetCorrectionTime.Value = BoardManager.Instance.settings.buttonOutroOffsetCorrectionTime / animSpeedFactor;
        _outroResetButtonOutroOffsetCorrectionTime.Value = BoardManager.Instance.settings.buttonOutroOffsetCorrectionTime / animSpeedFactor;

        _outroUndoButtonOutroMoveDownTime.Value = BoardManager.Instance.settings.buttonMoveDownTime / animSpeedFactor;
        _outroRedoButtonOutroMoveDownTime.Value = BoardManager.Instance.settings.buttonMoveDownTime / animSpeedFactor;
        _outroResetButtonOutroMoveDownTime.Value = BoardManager.Instance.settings.buttonMoveDownTime / animSpeedFactor;
    }
    /// <summary>
    /// Total outro length read from the undo button's three stages, which SetAnimButtonOutroTimes
    /// gives every button alike; until that has run it reports the FSM's stored values. E.g. 0.4 +
    /// 0.1 + 0.3 = 0.8 s.
    /// </summary>
    public float AnimButtonOutroAnimationTime
    {
        get
        {
            return _outroUndoButtonOutroMoveToTheCenter.Value + _outroUndoButtonOutroOffsetCorrectionTime.Value + _outroUndoButtonOutroMoveDownTime.Value;
        }
    }
    /// <summary>
    /// Same order as AnimButtonIntro: times first, then the event to all three buttons.
    /// </summary>
    public void AnimButtonOutro()
    {
        SetAnimButtonOutroTimes();
        _introOutroTargetPosition.Value = UndoResetRedoButtonPosition;
        undoButton.SendEvent(BoardManager.Instance.settings.fsmButtonOutroEvent);
        resetButton.SendEvent(BoardManager.Instance.settings.fsmButtonOutroEvent);
        redoButton.SendEvent(BoardManager.Instance.settings.fsmButtonOutroEvent);
    }

    /// <summary>
    /// Must run before any Anim method and needs BoardManager.Instance and the three button FSMs to
    /// exist. Picks the board FSM whose name matches the settings; with several matches the last
    /// one wins, and with none _introOutroAnimation stays null and the lookups below throw.
    /// </summary>
    private void InitFSMValues()
    {

        PlayMakerFSM[] fsms = gameObject.GetComponents<PlayMakerFSM>();

        foreach (PlayMakerFSM item in fsms)
        {
            if (item.FsmName.Equals(BoardManager.Instance.settings.fsmNameIntroOutroAnimation))
                _introOutroAnimation = item;
        }

        _introOutroMovementTime = _introOutroAnimation.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.introOutroMovementTime);
        _introOutroTargetPosition = _introOutroAnimation.FsmVariables.GetFsmVector3(BoardManager.Instance.settings.introOutroTargetPosition);
        _introOutroOvershoot = _introOutroAnimation.FsmVariables.GetFsmVector3(BoardManager.Instance.settings.introOutroOvershoot);
        _introOutroOffsetCorrectionTime = _introOutroAnimation.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.introOutroOffsetCorrectionTime);

        isBoardAnimationRunning = _introOutroAnimation.FsmVariables.GetFsmBool(BoardManager.Instance.settings.introOutroIsAnimationRunning);
        isButtonAnimationRunning = undoButton.FsmVariables.GetFsmBool(BoardManager.Instance.settings.isButtonAnimationRunning);

        // Each button FSM is asked for a variable of the same name, so one settings name serves
        // all three buttons.
        _introUndoButtonIntroMoveUpTime = undoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroMoveUpTime);
        _introRedoButtonIntroMoveUpTime = redoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroMoveUpTime);
        _introResetButtonIntroMoveUpTime = resetButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroMoveUpTime);
        
        _introUndoButtonIntroOffsetCorrectionTime = undoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroOffsetCorrectionTime);
        _introRedoButtonIntroOffsetCorrectionTime = redoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroOffsetCorrectionTime);
        _introResetButtonIntroOffsetCorrectionTime = resetButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroOffsetCorrectionTime);

        _introUndoIntroMoveToTheSideTime = undoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroMoveToTheSideTime);
        _introRedoIntroMoveToTheSideTime = redoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroMoveToTheSideTime);
        _introResetIntroMoveToTheSideTime = resetButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonIntroMoveToTheSideTime);



        _outroUndoButtonOutroMoveToTheCenter = undoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroMoveToTheCenter);
        _outroRedoButtonOutroMoveToTheCenter = redoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroMoveToTheCenter);
        _outroResetButtonOutroMoveToTheCenter = resetButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroMoveToTheCenter);

        _outroUndoButtonOutroOffsetCorrectionTime = undoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroOffsetCorrectionTime);
        _outroRedoButtonOutroOffsetCorrectionTime = redoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroOffsetCorrectionTime);
        _outroResetButtonOutroOffsetCorrectionTime = resetButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroOffsetCorrectionTime);

        _outroUndoButtonOutroMoveDownTime = undoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroMoveDownTime);
        _outroRedoButtonOutroMoveDownTime = redoButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroMoveDownTime);
        _outroResetButtonOutroMoveDownTime = resetButton.FsmVariables.GetFsmFloat(BoardManager.Instance.settings.fsmButtonOutroMoveDownTime);
    }

    /// <summary>
    /// Updates the target colors for the specific instance of the board, to verify when checking for the win.
    /// </summary>
    public void UpdateTargetColorCount()
    {
        int blueCount = 0;
        int redCount = 0;
        foreach (BoardHole hole in boardHoles)
        {
            if (hole.currentPEGPiece == null)
                continue;

            if (hole.currentPEGPiece.pieceType == PEGPiece.PieceType.Blue)
                ++blueCount;
            else if (hole.currentPEGPiece.pieceType == PEGPiece.PieceType.Red)
                ++redCount;
        }
        // No red sets only-blue, no blue sets only-red, and both present clears both flags. On an
        // empty board the red check comes first, so only-blue is set. E.g. 0 red and 4 blue gives
        // onlyBluePiecesOnBoard = true.
        if (redCount == 0)
        {
            onlyBluePiecesOnBoard = true;
            onlyRedPiecesOnBoard = false;
        }
        else if (blueCount == 0)
        {
            onlyRedPiecesOnBoard = true;
            onlyBluePiecesOnBoard = false;
        }
        else
        {
            onlyRedPiecesOnBoard = false;
            onlyBluePiecesOnBoard = false;
        }
    }
    #endregion
    #region Monobehaviour Private Functions

    /// <summary>
    /// Runs before any Start, so the FSM handles and camera settings are ready when other
    /// components' Start methods use the board.
    /// </summary>
    private void Awake()
    {
        InitFSMValues();
        cameraSettings = new NewCameraPosition(relativeCameraPosition, cameraProjectionSize);
    }

    #endregion

    /// <summary>
    /// The pool hooks do nothing, so holes, selection and color flags keep their values across
    /// despawn and respawn unless other code resets them.
    /// </summary>
    public override void OnSpawn()
    {
    }

    public override void OnDespawn()
    {
    }
}
