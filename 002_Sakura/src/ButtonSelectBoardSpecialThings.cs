/*
 * Selects a board from the menu. The button stores the board, its level sequence and its progress
 * on GameManager, swaps canvases and places the discard pile ends relative to the board. It then
 * moves the other listed boards to their target transforms and sends the camera to the board, with
 * MenuBoardSelection.MoveReusuablesIn as the camera callback. Awake records where each listed
 * board starts so ResetBoardPositions can move them back. The button is interactable only when the
 * base condition holds and the board's unlock flag is true, and it listens to that flag until it
 * turns true.
 */
using Sakura.Core;
using Sakura.Core.UI;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using System.Collections.Generic;
using TMPro;

[System.Serializable]
public class BoardSelectionScreenBoardMovement
{
    public GameObject boardToMove;
    public Transform newBoardPosition;
    public Vector3 newBoardPositionV3;

    public BoardSelectionScreenBoardMovement(GameObject boardToMove, Vector3 newBoardPositionV3)
    {
        this.boardToMove = boardToMove;
        this.newBoardPositionV3 = newBoardPositionV3;
    }
}

[RequireComponent(typeof(Button))]
public class ButtonSelectBoard : SakuraButton
{
    /// <summary>
    /// Selection moves run under this tag and are killed at the next selection; reset moves carry
    /// no tag.
    /// </summary>
    public const string MOVING_BOARDS_COROUTINE_TAG = "Moving Boards From Board Selection Menu";

    [Header("Pre-Defined")]
    [SerializeField] private ButtonSelectBoardSettingsSO _settings = null;

    [Header("Pre-Defined - Camera")]
    [SerializeField] private Transform _targetBoardPosition = null;
    [SerializeField] private Board _levelBoard = null;
    [SerializeField] private Canvas _parentCanvas = null;
    [SerializeField] private Canvas _levelBoardButtons = null;
    [SerializeField] private Canvas _levelSelectionBoardButtons = null;
    [SerializeField] private LevelCollectionSO _levelsToLoad = null;
    [SerializeField] private SakuraString _loadedBoardProgress = null;
    [SerializeField] private SakuraBool _isBoardUnlocked = null;

    [HideInInspector][SerializeField] private List<BoardSelectionScreenBoardMovement> _boardsToMove = null;
    private List<BoardSelectionScreenBoardMovement> _initialBoardPositions = null;

    /// <summary>
    /// Adds the board's unlock flag to whatever the base class requires.
    /// </summary>
    protected override bool ToBeUnlockedCondition => base.ToBeUnlockedCondition && _isBoardUnlocked.LocalValue;

    public void EnableLevelSelectionCanvas()
    {
        _levelBoardButtons.enabled = false;
        _levelSelectionBoardButtons.enabled = true;
    }

    public void SelectThisBoard()
    {
        // Stops earlier selection moves so they no longer drive the same boards.
        Timing.KillCoroutines(MOVING_BOARDS_COROUTINE_TAG);

        GameManager.Instance.loadedLevelBoard = _levelBoard;
        GameManager.Instance.loadedLevelSequence = _levelsToLoad;
        _levelBoardButtons.enabled = false;
        _levelSelectionBoardButtons.enabled = true;
        _parentCanvas.enabled = false;

        // Each end is the board position plus a board-relative offset: a board at (10, 0, 0) with
        // offset (4, -2, 0) puts that end at (14, -2, 0).
        DiscardPileManager.Instance.farRight.position = _levelBoard.transform.position + _levelBoard.discardManagerFarRight;
        DiscardPileManager.Instance.farLeft.position = _levelBoard.transform.position + _levelBoard.discardManagerFarLeft;
        GameManager.Instance.loadedBoardProgress = _loadedBoardProgress;
        MenuBoardSelection.Instance.currentlySelectedBoard = this;

        GameManager.Instance.loadedLevelBoard.levelNumbersHandler.ShowLevelNumbers();

        MobileBackButton.Instance.AddBackButtonFunctionality(MenuBoardSelection.Instance.GoBack);

        foreach (BoardSelectionScreenBoardMovement boardMovement in _boardsToMove)
        {
            Timing.RunCoroutine(EMoveBoard(boardMovement.boardToMove, boardMovement.newBoardPosition.transform.position), MOVING_BOARDS_COROUTINE_TAG);
        }

        MenuBoardSelection.Instance.loadedBoardCameraPosition = new NewCameraPosition(_targetBoardPosition.transform.position, _levelBoard.cameraProjectionSize);
        MainCamera.Instance.MoveCamera(MenuBoardSelection.Instance.loadedBoardCameraPosition, MenuBoardSelection.Instance.MoveReusuablesIn, transitionTime: _settings.boardMoveTime);
    }

    public void ResetBoardPositions()
    {
        foreach (BoardSelectionScreenBoardMovement boardMovement in _initialBoardPositions)
        {
            Timing.RunCoroutine(EMoveBoard(boardMovement.boardToMove, boardMovement.newBoardPositionV3));
        }
        // Re-enabled after SelectThisBoard turned it off.
        _parentCanvas.enabled = true;
    }

    /// <summary>
    /// An inactive board is represented by its dummy image from MenuBoardSelection, moved with
    /// boardImageOffset applied on y; an active board is moved itself with no offset. Position is
    /// lerped by elapsed / boardMoveTime, so 0.1 s into a 0.5 s move it is 20% of the way.
    /// </summary>
    private IEnumerator<float> EMoveBoard(GameObject toMove, Vector3 targetPosition)
    {
        float elapsedTime = 0f;

        var toMoveBoard = toMove.GetComponent<Board>();
        GameObject board = (toMove.activeSelf) ? toMove : MenuBoardSelection.Instance.GetBoardInformation(toMoveBoard).spawnedDummyImage;
        float offset = (toMove.activeSelf) ? 0f : toMoveBoard.boardImageOffset;
        Vector3 startingPos = board.gameObject.transform.position;

        float movementTime = _settings.boardMoveTime;

        while (elapsedTime < movementTime)
        {
            board.gameObject.transform.position = Vector3.Lerp(startingPos, targetPosition.GetOffsettedValue(y: offset), elapsedTime / movementTime);

            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        // The loop exits before t reaches 1, so the exact target is set here; a zero move time
        // skips the loop and jumps straight to it.
        board.gameObject.transform.position = targetPosition.GetOffsettedValue(y: offset);
    }

    private void OnBoardUnlocked(object sender, ValueChangedEventArgs<bool> args)
    {
        // Only the change to true is handled: the button is re-evaluated with the base condition
        // and the handler removes itself, so it runs once.
        if (args.newValue)
        {
            _thisButton.interactable = base.ToBeUnlockedCondition;

            _isBoardUnlocked.Instance.ValueHasChanged -= OnBoardUnlocked;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Snapshots each listed board's position before anything moves; ResetBoardPositions uses
        // these.
        _initialBoardPositions = new List<BoardSelectionScreenBoardMovement>();
        foreach (BoardSelectionScreenBoardMovement boardMovement in _boardsToMove)
        {
            _initialBoardPositions.Add(new BoardSelectionScreenBoardMovement(boardMovement.boardToMove, boardMovement.boardToMove.transform.position));
        }
    }

    protected override void Start()
    {
        base.Start();
        _thisButton.interactable = ToBeUnlockedCondition;

        // An already unlocked board needs no listener.
        if (_isBoardUnlocked.LocalValue == false)
        {
            _isBoardUnlocked.Instance.ValueHasChanged += OnBoardUnlocked;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removed unconditionally, including when it was never added.
        _isBoardUnlocked.Instance.ValueHasChanged -= OnBoardUnlocked;
    }
}
