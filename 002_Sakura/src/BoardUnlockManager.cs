/*
 * Drives the board-unlock sequence on the board selection menu from an ordered list of boards and
 * two lock displays that take turns. At start both locks are hidden, and the lock that is shown is
 * placed on the first still-locked board while the other is placed on the board after it. When a
 * tracked unlock flag changes, GameManager is told. Through its callback, the camera returns to
 * the selection view, the shown lock plays its unlock, that board's peg pieces appear one by one,
 * and the two locks swap roles so the next board gets a lock. Interactables stay locked from the
 * camera's arrival until the sequence ends.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using System;
using Sakura.Core;
using Sakura.Core.Tools;
using Sakura.Core.UI;

[Serializable]
public class BoardUnlockInformation : CollapsableListItem
{
    public SakuraBool hasBoardBeenUnlocked;
    public Board board;
    public int requiredLevelsToUnlock;
}

[RequireComponent(typeof(AudioSource))]
public class BoardUnlockManager : Singleton<BoardUnlockManager>
{
    /// <summary>
    /// Order matters: index 0 never gets a lock or a listener, and each later entry's lock tracks
    /// the progress of the entry before it.
    /// </summary>
    [SerializeField] [HideInInspector] private List<BoardUnlockInformation> _boardsToUnlock;
    [SerializeField] private GameObject _boardUnlockProgress = null;
    [SerializeField] private Transform _boardSelectionMenuPosition = null;
    [SerializeField] private float _boardSelectionMenuOrtographicSize = 13.75f;
    [SerializeField] private AudioClipSO _pegPieceAppearSE = null;

    private AudioSource _thisAudioSource = null;
    /// <summary>
    /// Built anew on each read from the menu transform's current position and the stored
    /// orthographic size.
    /// </summary>
    private NewCameraPosition BoardSelectionPosition => new NewCameraPosition(_boardSelectionMenuPosition.transform.position, _boardSelectionMenuOrtographicSize);

    /// <summary>
    /// The lock shown on the next board to unlock; _invisibleLock waits on the board after that,
    /// and the two references are swapped after each unlock.
    /// </summary>
    private BoardUnlockProgress _visibleLock;
    private BoardUnlockProgress _invisibleLock;

    private void OnBoardUnlocked(object sender, ValueChangedEventArgs<bool> args)
    {
        GameManager.Instance.BoardUnlocked(RunBoardUnlockAnimation);

        // The first entry whose flag is still false marks the frontier; the entry just before it
        // is taken as the board that was unlocked and stops being listened to. With flags [true,
        // true, false], a is 2 and entry 1 is unsubscribed.
        for (int a = 0; a < _boardsToUnlock.Count; a++)
        {
            BoardUnlockInformation information = _boardsToUnlock[a];
            if (information.hasBoardBeenUnlocked.LocalValue == false)
            {
                information = _boardsToUnlock[a - 1];
                information.hasBoardBeenUnlocked.Instance.ValueHasChanged -= OnBoardUnlocked;
                return;
            }
        }

        // No entry is still locked, so the last entry is the board that was unlocked.
        _boardsToUnlock[_boardsToUnlock.Count - 1].hasBoardBeenUnlocked.Instance.ValueHasChanged -= OnBoardUnlocked;
    }

    private void RunBoardUnlockAnimation() => Timing.RunCoroutine(IERunBoardUnlockAnimation());
    private IEnumerator<float> IERunBoardUnlockAnimation()
    {
        yield return Timing.WaitForSeconds(1.75f);
        MainCamera.Instance.MoveCamera(BoardSelectionPosition, OnBoardUnlockCameraMovementEnd, -1);
    }

    private void OnBoardUnlockCameraMovementEnd()
    {
        // Locked here and released either when the last board finishes or at the end of the lock
        // swap, so input is blocked for the whole sequence.
        UIHelper.Instance.areInteractablesLocked.LocalValue = true;
        Timing.RunCoroutine(ERunUnlockBoardAnimation());
    }

    private IEnumerator<float> ERunUnlockBoardAnimation()
    {
        yield return Timing.WaitForSeconds(1f);

        int unlockedBoardIndex = -1;
        // Same frontier search as SetInitialLocks but shifted back by one: with flags [true, true,
        // false, false] the first false is at 2, so board 1 is the one being revealed; if none is
        // false, the last board is used.
        for (int a = 1; a < _boardsToUnlock.Count; a++)
        {
            BoardUnlockInformation information = _boardsToUnlock[a];
            if (information.hasBoardBeenUnlocked.LocalValue == false)
            {
                unlockedBoardIndex = a - 1;
                break;
            }
        }
        if (unlockedBoardIndex == -1) unlockedBoardIndex = _boardsToUnlock.Count - 1;

        // Sound on; the board's dummy image fades to full alpha and the real board object is
        // activated once the fade ends.
        _visibleLock.RunUnlockAnimation(playSE: true);
        yield return Timing.WaitForSeconds(4.5f);

        // Each peg piece of the revealed board is switched on 0.15 seconds after the previous one,
        // with the appear sound each time.
        foreach (KeyValuePair<int, DisplayPEGPiece> pegPiece in MenuBoardSelection.Instance.GetBoardInformation(_boardsToUnlock[unlockedBoardIndex].board).spawnedPEGPieces)
        {
            pegPiece.Value.gameObject.SetActive(true);
            _pegPieceAppearSE.Play(_thisAudioSource);
            yield return Timing.WaitForSeconds(0.15f);
        }

        // With no further board there is no next lock to prepare.
        if (unlockedBoardIndex == _boardsToUnlock.Count - 1)
        {
            UIHelper.Instance.areInteractablesLocked.LocalValue = false;
            yield break;
        }

        // The waiting lock fades in on the next board before it becomes the shown one.
        _invisibleLock.RunLockAnimation(true);

        BoardUnlockProgress nowInvisible = _visibleLock; //swap now :)
        _visibleLock = _invisibleLock;
        _invisibleLock = nowInvisible;

        // Only the newly invisible lock is retargeted: in the example above the shown lock already
        // covers board 2 and the invisible one moves to board 3.
        SetInitialLocks(true);
        // The lock sprite is raised 100 units while its Unlock trigger plays, then lowered back
        // after 2 seconds.
        _invisibleLock.OffsetLockPosition(new Vector3(0, 100f, 0));
        _invisibleLock.SetLockTrigger("Unlock");

        yield return Timing.WaitForSeconds(2f);
        _invisibleLock.OffsetLockPosition(new Vector3(0, -100, 0));

        UIHelper.Instance.areInteractablesLocked.LocalValue = false;
    }

    private BoardInformation FindBoardInformation(BoardUnlockInformation boardInformation) => MenuBoardSelection.Instance.GetBoardInformation(boardInformation.board);

    /// <summary>
    /// Finds the first locked entry from index 1 and sets up the lock for it and for the entry
    /// after it; it returns without touching either lock when all are unlocked. Because the search
    /// starts at 1, boardToUnlockIndex - 1 is always a valid index.
    /// </summary>
    private void SetInitialLocks(bool setOnlyInvisibleLock = false)
    {
        int boardToUnlockIndex = -1;
        for (int a = 1; a < _boardsToUnlock.Count; a++)
        {
            BoardUnlockInformation information = _boardsToUnlock[a];
            if (information.hasBoardBeenUnlocked.LocalValue == false)
            {
                boardToUnlockIndex = a;
                break;
            }
        }
        if (boardToUnlockIndex == -1) return;

        // -1 when the locked board is the last entry.
        int secondBoardToUnlockIndex = (boardToUnlockIndex + 1 < _boardsToUnlock.Count) ? boardToUnlockIndex + 1 : -1;

        BoardUnlockInformation previouslyUnlockedBoardInformation = _boardsToUnlock[boardToUnlockIndex - 1];
        BoardUnlockInformation lockedBoardInformation = _boardsToUnlock[boardToUnlockIndex]; //this is the information of the board that has this lock
        BoardInformation lockedBoard = FindBoardInformation(lockedBoardInformation);

        if (setOnlyInvisibleLock == false)
        {
            // Placed at the board's lock position and parented to its dummy image so it follows
            // that image; it shows the previous board's sprite and tracks that board's clear
            // progress against this board's requirement.
            _visibleLock.transform.position = lockedBoardInformation.board.LockPosition;
            _visibleLock.transform.SetParent(lockedBoard.spawnedDummyImage.gameObject.transform);
            _visibleLock.ChangeBoardMiniImage(previouslyUnlockedBoardInformation.board.boardImage.sprite);
            _visibleLock.ChangeBoardProgressToTrack(FindBoardInformation(previouslyUnlockedBoardInformation).boardLevelClearProgress, lockedBoardInformation.requiredLevelsToUnlock);

            _visibleLock.SetUnlockInformation(lockedBoard);
        }

        if (secondBoardToUnlockIndex != -1) //If -1, the last lock was at the end of the list of unlocks, so there is no need for setting an invisible lock
        {
            //set up the invisible lock
            BoardUnlockInformation secondLockedBoardInformation = _boardsToUnlock[secondBoardToUnlockIndex];
            BoardInformation secondLockedBoard = FindBoardInformation(secondLockedBoardInformation);

            _invisibleLock.SetUnlockInformation(secondLockedBoard);

            _invisibleLock.transform.position = secondLockedBoardInformation.board.LockPosition;
            _invisibleLock.transform.SetParent(secondLockedBoard.spawnedDummyImage.gameObject.transform);
            _invisibleLock.ChangeBoardMiniImage(lockedBoardInformation.board.boardImage.sprite);
            _invisibleLock.ChangeBoardProgressToTrack(lockedBoard.boardLevelClearProgress, secondLockedBoardInformation.requiredLevelsToUnlock);
        }
    }

    /// <summary>
    /// Only entries after index 0 that are still locked are subscribed; any change to their flag
    /// calls OnBoardUnlocked.
    /// </summary>
    private void InitializeListeners()
    {
        for (int a = 0; a < _boardsToUnlock.Count; a++)
        {
            if (a == 0) continue;

            BoardUnlockInformation information = _boardsToUnlock[a];
            if (information.hasBoardBeenUnlocked.LocalValue == false)
            {
                information.hasBoardBeenUnlocked.Instance.ValueHasChanged += OnBoardUnlocked;
            }
        }
    }

    protected override void Start()
    {
        base.Start();

        // Two instances of the same lock prefab, created at the origin and positioned later by
        // SetInitialLocks.
        GameObject visibleLockGo = Instantiate(_boardUnlockProgress, Vector3.zero, Quaternion.identity);
        _visibleLock = visibleLockGo.GetComponent<BoardUnlockProgress>();

        GameObject invisibleLockGo = Instantiate(_boardUnlockProgress, Vector3.zero, Quaternion.identity);
        _invisibleLock = invisibleLockGo.GetComponent<BoardUnlockProgress>();

        _thisAudioSource = gameObject.GetComponent<AudioSource>();
        Timing.RunCoroutine(EStart());
        InitializeListeners();
    }

    private void OnDestroy()
    {
        // Entries that were never subscribed, including index 0, also go through the removal.
        foreach (BoardUnlockInformation information in _boardsToUnlock)
        {
            information.hasBoardBeenUnlocked.Instance.ValueHasChanged -= OnBoardUnlocked;
        }
    }

    /// <summary>
    /// Placement waits four frames after Start; SetInitialLocks then reads each board's entry from
    /// MenuBoardSelection, including its spawned dummy image.
    /// </summary>
    private IEnumerator<float> EStart()
    {
        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitForOneFrame;

        SetInitialLocks();
        // Both locks run their unlock animation silently and without touching a board, which fades
        // their legend and label out so they start hidden.
        _invisibleLock.RunUnlockAnimation(true, false);
        _visibleLock.RunUnlockAnimation(true, false);
    }

    public void ShowVisibleLock()
    {
        // Nothing is shown once the last entry is unlocked.
        if (_boardsToUnlock.GetLastElement().hasBoardBeenUnlocked.LocalValue == false)
        {
            _visibleLock.RunLockAnimation(true);
        }
    }
}
