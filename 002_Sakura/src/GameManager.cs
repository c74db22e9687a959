/*
 * Runs a peg-jumping puzzle level from loading to clearing. LoadLevel or LoadDailyLevel records
 * the level index and queues the callback for the end of the sequence, then starts
 * LoadLevelSequence. That coroutine builds or reuses a board, spawns pooled pieces into its holes
 * and plays the intro. Taps reach HoleHasBeenSelected, which moves pieces and calls
 * CheckIfLevelCleared; a clear plays LevelClearedSequence and then OnLevelCleared, which either
 * loads the next level or drains the callback queue. Each BoardHole's currentPEGPiece records
 * which piece sits where, while levelCleared and _isIntroOrOutroAnimationRunning block input
 * through IsAPieceMoving and the shared UIHelper lock.
 */
using UnityEngine;
using Sakura.Core;
using Sakura.Core.Tools;
using Sakura.Core.UI;
using Sakura.Core.Platforms;
using System.Collections.Generic;
using MovementEffects;

/// <summary>
/// Most members read loadedLevelBoard without a null check, so they assume a board has been loaded.
/// </summary>
public class GameManager : Singleton<GameManager> {
	/// <summary>
	/// Tag given to every level-load and level-cleared coroutine started here, so MEC can handle
	/// them as one group.
	/// </summary>
	public const string GAME_MANAGER_ANIMATION = "GAME_MANAGER_ANIMATION";

	[Header("Runtime Definable")]
	[ReadOnly] public Board loadedLevelBoard;
	/// <summary>
	/// Set by LoadLevel, LoadDailyLevel and AttemptToLoadNextLevel, and nulled by ExitLevel;
	/// FindNextLevel treats null as "start at the first level of the sequence".
	/// </summary>
	[ReadOnly] public ILevel loadedLevel;
	/// <summary>
	/// Null while a daily level is loaded, because LoadDailyLevel clears it.
	/// </summary>
	[ReadOnly] public LevelCollectionSO loadedLevelSequence;
	/// <summary>
	/// One character per level index. 'X' marks a level whose clear has not been counted yet;
	/// CheckIfLevelCleared swaps it for 'O', so replaying a cleared level does not raise the
	/// counters again.
	/// </summary>
	[ReadOnly] public SakuraString loadedBoardProgress;
	[ReadOnly] public bool isDailyLevel;
	/// <summary>
	/// Computed on every load from the level index and board type; CheckIfLevelCleared reads it
	/// together with redPiecesMoved.
	/// </summary>
	[ReadOnly] public bool isBroDuckLevel;
	/// <summary>
	/// Reset to zero whenever a level is loaded; CheckIfLevelCleared grants the achievement only
	/// when it is 0 or 1.
	/// </summary>
	[ReadOnly] public int redPiecesMoved = 0;

	[Header("Pre-Defined")]
    [SerializeField] private GameManagerSO _settings;
	[Space(5.0f)]
	[SerializeField] private SakuraInt _loadedLevelIndex;
    /// <summary>
    /// Incremented once for every jump that HoleHasBeenSelected accepts.
    /// </summary>
    [SerializeField] private SakuraInt _PEGPiecesMoved;
    /// <summary>
    /// Counts first clears of sequence levels on any board except Line boards;
    /// AttemptToLoadNextLevel compares it with 19.
    /// </summary>
    [SerializeField] private SakuraInt _levelsCleared;
	[SerializeField] private SakuraInt _dailyLevelsCleared;
	[SerializeField] private SakuraBool _broDuckAchievementObtained;
	/// <summary>
	/// When false, SetPossibleMovement spawns no outlines.
	/// </summary>
	[SerializeField] private SakuraBool _showHints;
	/// <summary>
	/// Its position replaces the board's button position when a level is loaded with isTutorial
	/// set.
	/// </summary>
	[SerializeField] private Transform _tutorialArea;

	/// <summary>
	/// Copy of the load position that LoadLevelSequence uses as the board's resting position.
	/// </summary>
	[ReadOnly] public Vector3 boardPosition = Vector3.zero;

	/// <summary>
	/// Hint outlines currently taken from the pools; CleanPossibleMovements returns them and
	/// empties this list.
	/// </summary>
	protected List<PEGPieceOutline> _possibleMovements = new List<PEGPieceOutline>();

    /// <summary>
    /// True from the moment CheckIfLevelCleared detects a clear until LevelClearedSequence ends,
    /// which keeps IsAPieceMoving true and blocks taps.
    /// </summary>
    protected bool levelCleared = false;

    protected bool _isIntroOrOutroAnimationRunning = false;
    /// <summary>
    /// Decorative pieces spawned by IELevelClearedAnimation; IEAnimMovePieces sends them off and
    /// deactivates them at the end of the outro.
    /// </summary>
    protected System.Collections.Generic.List<PEGPiece> piecesToMoveOnLevelCleared = new System.Collections.Generic.List<PEGPiece>();
    /// <summary>
    /// Callbacks for the end of a sequence. Created in Awake, filled with one action by LoadLevel
    /// or LoadDailyLevel or with three by BoardUnlocked, and drained by AttemptToLoadNextLevel.
    /// </summary>
    protected System.Collections.Generic.Queue<System.Action> _actionWhenLastLevelCleared;
    /// <summary>
    /// Set by BoardUnlocked so that the queued actions run after the current clear even when
    /// another level follows, instead of loading that level.
    /// </summary>
    private bool _forceLevelClearAction = false;

    /// <summary>
    /// Camera target: the board's camera offset plus the board's world position, then passed
    /// through GetOffsettedValue with boardImageOffset as the middle (Y) argument; the orthographic
    /// size is copied unchanged.
    /// </summary>
    public NewCameraPosition BoardPosition {
        get {
            NewCameraPosition toReturn = new NewCameraPosition(loadedLevelBoard.BoardCameraSettings.newPosition, loadedLevelBoard.BoardCameraSettings.otrographicSize);
            toReturn.newPosition += loadedLevelBoard.transform.position;
            toReturn.newPosition = toReturn.newPosition.GetOffsettedValue(0f, loadedLevelBoard.boardImageOffset, 0f);
            return toReturn;
        }
    }

    /// <summary>
    /// A getter with side effects: it sets the UIHelper lock when it first sees a moving piece, and
    /// releases the lock when the previous call returned true and no piece moves now. Even with
    /// nothing in motion it keeps returning true while a clear or an intro/outro is running.
    /// </summary>
    public bool IsAPieceMoving {
        get {
            foreach (BoardHole hole in loadedLevelBoard.boardHoles) {
                if (hole.currentPEGPiece != null && hole.currentPEGPiece.isMoving) {
                    if (!lastMovementValue) {
                        UIHelper.Instance.areInteractablesLocked.LocalValue = true;
                    }
                    lastMovementValue = true;
                    return true;
                }
            }

            if (lastMovementValue) {
                UIHelper.Instance.areInteractablesLocked.LocalValue = false;
            }
            lastMovementValue = levelCleared || _isIntroOrOutroAnimationRunning;
            return levelCleared || _isIntroOrOutroAnimationRunning;
        }
    }

    /// <summary>
    /// Result of the previous IsAPieceMoving call, kept so the lock is only set on the change from
    /// not moving to moving.
    /// </summary>
    private bool lastMovementValue = false;

    /// <summary>
    /// Builds a new list on every call: board pieces in hole order, then discarded pieces. Callers
    /// can shuffle it without touching the board.
    /// </summary>
    public List<PEGPiece> AllSpawnedPEGPieces {
        get {
            List<PEGPiece> toReturn = new List<PEGPiece>();
            foreach (BoardHole hole in loadedLevelBoard.boardHoles) {
                if (hole.currentPEGPiece != null) {
                    toReturn.Add(hole.currentPEGPiece);
                }
            }
            foreach (PEGPiece piece in DiscardPileManager.Instance.discardedPieces) {
                toReturn.Add(piece);
            }
            return toReturn;
        }
    }

	/// <summary>
	/// Same-color middle piece removed by the latest jump; ResetPositions puts it back with the
	/// rest of the pieces.
	/// </summary>
	public PEGPiece lastDiscarded = null;

    /// <summary>
    /// Hints and the selection are cleared before ClearInternalFlags drops the hole references,
    /// because they are reached through the board's holes. A null loadedLevel makes FindNextLevel
    /// start from the first level of a sequence.
    /// </summary>
    public void ExitLevel() {
        CleanPossibleMovements();
        loadedLevelBoard.currentlySelected = null;

        DiscardPileManager.Instance.ResetDiscardPile(true);
        ClearInternalFlags();
        MovementManager.Instance.lastMovedPiecePosition = null;

		_loadedLevelIndex.LocalValue = -1;
        loadedLevel = null;
    }

    /// <summary>
    /// Replaces whatever is queued with three actions that run in this order after the current
    /// clear: GoBack, GoBackButDontMove, then the caller's action. The forced flag makes
    /// AttemptToLoadNextLevel run them even if the sequence has more levels.
    /// </summary>
    public void BoardUnlocked(System.Action afterLevelClearedAnimation) {
        _actionWhenLastLevelCleared.Clear();
        _actionWhenLastLevelCleared.Enqueue(MenuBoardSelection.Instance.GoBack);
        _actionWhenLastLevelCleared.Enqueue(MenuBoardSelection.Instance.GoBackButDontMove);

        _actionWhenLastLevelCleared.Enqueue(afterLevelClearedAnimation);

        _forceLevelClearAction = true;
    }

    /// <summary>
    /// Waits for the reset move plus two rise waits plus 0.1 s; for example, 0.5 + 2 × 0.2 + 0.1 =
    /// 1.0 s. If a piece is still moving after that, it calls ResetPositions again, which restarts
    /// this coroutine; otherwise it snaps every board piece to its initialPosition.
    /// </summary>
    public IEnumerator<float> IEOnResetRequest() {
        yield return Timing.WaitForSeconds(
            PEGPieceManager.Instance.settings.ResetPositionMoveTime + 
            PEGPieceManager.Instance.settings.goUpWaitTime * 2f + 
            0.1f
        );

        if (IsAPieceMoving) {
            ResetPositions(false);
        } else {
            foreach (BoardHole hole in loadedLevelBoard.boardHoles) {
                if (hole.currentPEGPiece != null) {
                    hole.currentPEGPiece.transform.position = hole.currentPEGPiece.initialPosition;
                    DiscardPileManager.Instance.discardedPieces.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Collects every piece (the last discarded one, the discard pile and the board pieces),
    /// empties their holes, then puts each piece back into the hole whose id matches its
    /// initialBoardHole.
    /// </summary>
    public void ResetPositions(bool ignoreAnimations = false) {
        CleanPossibleMovements();
        Timing.RunCoroutine(IEOnResetRequest());
        if (loadedLevelBoard.currentlySelected != null) {
            // The selected piece is synced here, before the selection itself is nulled at the end.
            loadedLevelBoard.currentlySelected.currentPEGPiece.isSelectedOrOut = false;
            loadedLevelBoard.currentlySelected.currentPEGPiece.SyncSelectedPieceOnLevelReset();
        }

        // The discard pile is copied into this list before ResetDiscardPile is called.
        List<PEGPiece> pegPiecesToBeReset = new List<PEGPiece>();
        if (lastDiscarded != null) {
            pegPiecesToBeReset.Add(lastDiscarded);
            lastDiscarded = null;
        }
        foreach (PEGPiece discard in DiscardPileManager.Instance.discardedPieces) {
            pegPiecesToBeReset.Add(discard);
        }

        DiscardPileManager.Instance.ResetDiscardPile(ignoreAnimations);
        // All holes are emptied before any piece is put back. Doing both in one loop could let a
        // later null erase a piece just placed in its start hole.
        foreach (BoardHole pegHole in loadedLevelBoard.boardHoles) {
            if (pegHole.currentPEGPiece == null) {
                continue;
            }

            if (!ignoreAnimations) {
                pegHole.currentPEGPiece.AnimResetPosition();
            }

            pegPiecesToBeReset.Add(pegHole.currentPEGPiece);
            pegHole.currentPEGPiece = null;
        }

        // Each piece goes back to its start hole by id, so after a reset the board again matches
        // the layout LoadLevelSequence spawned.
        foreach (PEGPiece pieceToReset in pegPiecesToBeReset) {
            pieceToReset.OnDisableFlagCleaning();
            loadedLevelBoard.FindHoleWithID(pieceToReset.initialBoardHole.id).currentPEGPiece = pieceToReset;
        }
        loadedLevelBoard.currentlySelected = null;
    }

	/// <summary>
	/// forceCompletion skips the board check. The cleared animation runs asynchronously, but the
	/// progress string and counters are updated at once, within this call.
	/// </summary>
	public void CheckIfLevelCleared(bool forceCompletion = false) {
		if (loadedLevelBoard.IsBoardCleared || forceCompletion) {
            // The achievement needs the specific level flagged in LoadLevel and at most one red
            // piece moved during it (read before ResetRequest clears the red count).
            if (!_broDuckAchievementObtained.LocalValue && isBroDuckLevel && redPiecesMoved <= 1) {
                _broDuckAchievementObtained.LocalValue = true;
            }

            MovementManager.Instance.ResetRequest();
			// Set before the sequence starts so IsAPieceMoving blocks further taps from this frame
			// on.
			levelCleared = true;
			Timing.RunCoroutine(LevelClearedSequence(), GAME_MANAGER_ANIMATION);

			// Only a first clear counts. For example, at index 2, "OOX" becomes "OOO" and one
			// counter goes up; daily levels raise the daily counter, Line boards raise neither
			// counter.
			if (loadedBoardProgress.LocalValue[_loadedLevelIndex.LocalValue].Equals('X')) {
				loadedBoardProgress.LocalValue = loadedBoardProgress.LocalValue.GetStringWithReplacedChar(_loadedLevelIndex.LocalValue, 'O');
                if (isDailyLevel) {
                    _dailyLevelsCleared.LocalValue++;
                }
                else if (loadedLevelBoard.boardType != Board.BoardType.Line) {
					_levelsCleared.LocalValue++;
				}
				MenuBoardSelection.Instance.UpdateClearedLevels();
			}
		}
	}

    /// <summary>
    /// Only drops references; it neither deactivates nor despawns the pieces.
    /// </summary>
    protected void ClearInternalFlags() {
        DiscardPileManager.Instance.discardedPieces.Clear();
        foreach (BoardHole hole in loadedLevelBoard.boardHoles) {
            hole.currentPEGPiece = null;
        }
    }

    /// <summary>
    /// Pieces must be collected before ClearInternalFlags empties the holes and discard list, or
    /// AllSpawnedPEGPieces would return nothing. Values are saved after the next level or the
    /// end-of-sequence actions have been started.
    /// </summary>
    protected virtual void OnLevelCleared() {
        foreach (PEGPiece piece in AllSpawnedPEGPieces) {
            piece.gameObject.SetActive(false);
        }
        ClearInternalFlags();
        AttemptToLoadNextLevel();
        SakuraVariableManager.Instance.SaveAllValues();
    }

	/// <summary>
	/// Holds the interactables lock for the whole outro. piecesToMoveOnLevelCleared is emptied
	/// before IELevelClearedAnimation fills it, and IEAnimMovePieces then sends off both the board
	/// pieces and those decorative pieces.
	/// </summary>
	protected IEnumerator<float> LevelClearedSequence() {
		_isIntroOrOutroAnimationRunning = true;
		UIHelper.Instance.areInteractablesLocked.LocalValue = true;

        yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.TimeAfterLevelClearBeforeOutroAnimation);
        piecesToMoveOnLevelCleared.Clear();
		yield return Timing.WaitUntilDone(Timing.RunCoroutine(IELevelClearedAnimation(), GAME_MANAGER_ANIMATION));
		yield return Timing.WaitUntilDone(Timing.RunCoroutine(IEAnimMovePieces(), GAME_MANAGER_ANIMATION));

        OnLevelCleared();
        levelCleared = false;
		_isIntroOrOutroAnimationRunning = false;
		UIHelper.Instance.areInteractablesLocked.LocalValue = false;
    }

    /// <summary>
    /// Uses the blue pool when the hole's type equals Blue, or equals Red when invertColors is set,
    /// so inverting swaps the colors; for example, a Red hole with invertColors true gets a blue
    /// piece. These pieces are placed in no BoardHole.
    /// </summary>
    private List<PEGPiece> InstantiatePEGPiecesOnLine(LevelClearedAnimationLine line, bool invertColors) {
        List<PEGPiece> pieces = new List<PEGPiece>();
        foreach (LevelClearedAnimationHole hole in line.animationLineHoles) {
            PEGPiece piece = (hole.pieceType == (invertColors ? PEGPiece.PieceType.Red : PEGPiece.PieceType.Blue) ? ObjectPools.Instance.bluePEGPieceObjectPool : ObjectPools.Instance.redPEGPieceObjectPool).Spawn(
                hole.boardHole.transform.position, Quaternion.identity
            ).GetComponent<PEGPiece>();

            piece.OnDisableController();
            piece.PieceWasDeselected();

            pieces.Add(piece);
        }
        return pieces;
    }

	/// <summary>
	/// Lifts the last remaining blue and red pieces 10 units, then picks a random cleared
	/// animation; the board needs at least one. lineSEs and levelClearedSEAudioSources need at
	/// least as many entries as the animation has lines.
	/// </summary>
	protected IEnumerator<float> IELevelClearedAnimation() {
        PEGPiece lastBlue, lastRed;
		FindLastPieces(out lastBlue, out lastRed);
        if (lastBlue != null) {
            lastBlue.transform.position += new Vector3(0f, 10f, 0f);
        }
        if (lastRed != null) {
            lastRed.transform.position += new Vector3(0f, 10f, 0f);
        }

        List<LevelClearedAnimationInformation> animations = loadedLevelBoard.levelClearedAnimations;
        int toUse = Random.Range(0, animations.Count);

        LevelClearedAnimationInformation animationToUse = loadedLevelBoard.levelClearedAnimations[toUse];

        bool invertLines = Random.Range(0, 2) == 1;
        bool invertColors = Random.Range(0, 2) == 1;
        List<List<PEGPiece>> spawnedPieces = new List<List<PEGPiece>>();

        {
            // Walks the lines backwards when invertLines is set; with 3 lines that is 2, 1, 0
            // instead of 0, 1, 2. The sound is chosen by the line index either way.
            int i = invertLines ? animationToUse.animationLines.Count - 1 : 0;
            while (invertLines ? i >= 0 : i < animationToUse.animationLines.Count) {
                spawnedPieces.Add(InstantiatePEGPiecesOnLine(animationToUse.animationLines[i], invertColors));

                _settings.lineSEs[i].Play(RippleEffectManager.Instance.levelClearedSEAudioSources[i]);

                yield return Timing.WaitForSeconds(_settings.firstWaveIntervalTime);
                i += invertLines ? -1 : 1;
            }
        }

        // Then plays numberOfLoops waves, one line at a time in spawn order, with goUpWaitTime
        // between waves.
        yield return Timing.WaitForSeconds(_settings.betweenFirstAndLastWaveHoldTime);
        {
            for (int i = 0; i < _settings.numberOfLoops; i++) {
                for (int j = 0; j < spawnedPieces.Count; j++) {
                    List<PEGPiece> pegPieceLine = spawnedPieces[j];

                    _settings.lineSEs[j].Play(RippleEffectManager.Instance.levelClearedSEAudioSources[j]);

                    foreach (PEGPiece piece in pegPieceLine) {
                        piece.PieceGoOutAnimation();
                    }

                    yield return Timing.WaitForSeconds(_settings.finalWaveIntervalTime);
                }

                yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.goUpWaitTime);
            }
        }

        // Flattened so IEAnimMovePieces can shuffle and move these pieces as a single group.
        foreach (List<PEGPiece> line in spawnedPieces) {
            foreach (PEGPiece piece in line) {
                piecesToMoveOnLevelCleared.Add(piece);
            }
        }
        yield return Timing.WaitForSeconds(_settings.beforeMovingPiecesOutTime);
	}

	/// <summary>
	/// Instantiates a ripple above the last blue piece and then above the last red one, each with
	/// its sound on audio source 0 or 4, so at least five sources must exist.
	/// </summary>
	protected IEnumerator<float> IELevelClearedRippleEffect() {
		PEGPiece lastBlue;
		PEGPiece lastRed;

		FindLastPieces(out lastBlue, out lastRed);
        if (lastBlue != null) {
            GameObject.Instantiate(RippleEffectManager.Instance.settings.levelClearedBlueRipple, lastBlue.gameObject.transform.position + new Vector3(0f, RippleEffectManager.Instance.settings.rippleYOffset, 0f), Quaternion.identity);
            RippleEffectManager.Instance.settings.blueLevelClearedSE.Play(RippleEffectManager.Instance.levelClearedSEAudioSources[0]);
            yield return Timing.WaitForSeconds(RippleEffectManager.Instance.settings.TimeBetweenClearedRipple);
        }
        if (lastRed != null) {
            GameObject.Instantiate(RippleEffectManager.Instance.settings.levelClearedRedRipple, lastRed.gameObject.transform.position + new Vector3(0f, RippleEffectManager.Instance.settings.rippleYOffset, 0f), Quaternion.identity);
            RippleEffectManager.Instance.settings.redLevelClearedSE.Play(RippleEffectManager.Instance.levelClearedSEAudioSources[4]);
            yield return Timing.WaitForSeconds(RippleEffectManager.Instance.settings.TimeBetweenClearedRipple);
        }
	}

	/// <summary>
	/// Either output stays null when no piece of that color is on the board; otherwise it holds the
	/// last such piece in hole order.
	/// </summary>
	protected void FindLastPieces(out PEGPiece bluePEGPiece, out PEGPiece redPEGPiece) {
        bluePEGPiece = null;
        redPEGPiece = null;
		foreach (BoardHole boardHole in loadedLevelBoard.boardHoles) {
			if (boardHole.currentPEGPiece != null) {
				if (boardHole.currentPEGPiece.pieceType == PEGPiece.PieceType.Blue) {
					bluePEGPiece = boardHole.currentPEGPiece;
				}
				else if (boardHole.currentPEGPiece.pieceType == PEGPiece.PieceType.Red) {
					redPEGPiece = boardHole.currentPEGPiece;
				}
			}
		}
	}

	/// <summary>
	/// Triggers the go-out animation on the board pieces and polls every frame until none is
	/// moving; this takes at least one frame even when nothing moves. Then it starts the outro or
	/// intro in shuffled batches.
	/// </summary>
	protected IEnumerator<float> IEAnimMovePieces(bool movePiecesOut = true) {
		foreach (BoardHole boardHole in loadedLevelBoard.boardHoles) {
			if (boardHole.currentPEGPiece != null) {
				boardHole.currentPEGPiece.PieceGoOutAnimation();
			}
		}

		bool wait = true;
		while (wait) {
			wait = false;
			foreach (BoardHole boardHole in loadedLevelBoard.boardHoles) {
				if (boardHole.currentPEGPiece != null && boardHole.currentPEGPiece.isMoving) {
					wait = true;
				}
			}
			yield return Timing.WaitForOneFrame;
		}

        yield return Timing.WaitForSeconds(RippleEffectManager.Instance.settings.TimeBeforeOutroAnimation);

        List<PEGPiece> pegPieces = AllSpawnedPEGPieces;
        pegPieces.ShuffleList();
        // Sorting orders start at topmost + count. For example, with topmost 100 and 14 pieces,
        // the outro uses 114 down to 101 and the intro uses 114 up to 127.
        int position = SortingOrderManager.Instance.settings.topmostPiece + pegPieces.Count;
        // Batch size is count / batches + 1, so introOutroAnimationBatches must not be zero. For
        // example, 14 pieces and 4 batches give a size of 4: it pauses after pieces 4, 8 and 12,
        // giving batches of 4, 4, 4 and 2.
        int piecesToMovePerBatch = pegPieces.Count / PEGPieceManager.Instance.settings.introOutroAnimationBatches + 1;
        for (int i = 0; i < pegPieces.Count; i++) {
            PEGPiece pegPiece = pegPieces[i];
            pegPiece.SetBackToBoardLayer();
            if (movePiecesOut) {
                pegPiece.LevelOutro();
                pegPiece.SetOnBoardLayer(position);
                position--;
            }
            else {
                pegPiece.LevelIntro();
                pegPiece.SetOnBoardLayer(position);
                position++;
            }

            if ((i + 1) % piecesToMovePerBatch == 0) {
                yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.PEGPieceSpawnDespawnOffset);
            }
        }

        // The decorative pieces leave in their own batches, sized the same way, and keep their
        // sorting layer.
        if (movePiecesOut) {
            piecesToMoveOnLevelCleared.ShuffleList();
            piecesToMovePerBatch = piecesToMoveOnLevelCleared.Count / PEGPieceManager.Instance.settings.introOutroAnimationBatches + 1;
            for (int i = 0; i < piecesToMoveOnLevelCleared.Count; i++) {
                PEGPiece pegPiece = piecesToMoveOnLevelCleared[i];
                pegPiece.SetBackToBoardLayer();
                pegPiece.LevelOutro();

                if ((i + 1) % piecesToMovePerBatch == 0) {
                    yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.PEGPieceSpawnDespawnOffset);
                }
            }
        }

        yield return Timing.WaitForSeconds(movePiecesOut ? PEGPieceManager.Instance.settings.LevelOutroMoveTime : PEGPieceManager.Instance.settings.LevelIntroMoveTime);

        // The decorative pieces are deselected and, after the go-out wait plus 0.5 s, deactivated.
        if (movePiecesOut) {
            foreach (PEGPiece piece in piecesToMoveOnLevelCleared) {
                piece.PieceWasDeselected();
            }
            yield return Timing.WaitForSeconds(PEGPieceManager.Instance.settings.goOutWaitTime + 0.5f);

            foreach (PEGPiece piece in piecesToMoveOnLevelCleared) {
                piece.gameObject.SetActive(false);
            }
        }
	}

	/// <summary>
	/// Waits for the button outro and then the board outro, each polled every frame, before
	/// destroying the board and clearing the reference.
	/// </summary>
	protected IEnumerator<float> EUnloadCurrentBoard() {
		loadedLevelBoard.AnimButtonOutro();
		while (loadedLevelBoard.isButtonAnimationRunning.Value) {
			yield return Timing.WaitForOneFrame;
		}
		loadedLevelBoard.AnimOutro();
		while (loadedLevelBoard.isBoardAnimationRunning.Value) {
			yield return Timing.WaitForOneFrame;
		}
		Destroy(loadedLevelBoard.gameObject);
		loadedLevelBoard = null;
	}

    /// <summary>
    /// Waits a frame, then locks input. A given boardToUse becomes the current board. A board of
    /// the same type is reused; any other type is unloaded and a new one is built. LevelBoard must
    /// be one of the eight types in the switch, since no other type instantiates a board.
    /// </summary>
    public IEnumerator<float> LoadLevelSequence(ILevel toLoad, Vector3 loadPosition, Board boardToUse = null, bool isTutorial = false) {
        yield return Timing.WaitForOneFrame;
		
        UIHelper.Instance.areInteractablesLocked.LocalValue = true;
		_isIntroOrOutroAnimationRunning = true;

		boardPosition = loadPosition;

        if (boardToUse != null) {
            loadedLevelBoard = boardToUse;
        }

		bool loadingNewBoard = loadedLevelBoard == null;
		if (loadedLevelBoard != null && toLoad.LevelBoard != loadedLevelBoard.boardType) {
			yield return Timing.WaitUntilDone(Timing.RunCoroutine(EUnloadCurrentBoard(), GAME_MANAGER_ANIMATION));
			loadingNewBoard = true;
		}

		if (loadingNewBoard) {
			// The new board appears introOutroPositionOffset below its target and AnimIntro raises
			// it by the same amount. For example, with an offset of 10 and a load position of
			// (0,5,0) it spawns at (0,-5,0) and comes to rest at (0,5,0).
			Vector3 initialposition = new Vector3(0.0f, -BoardManager.Instance.settings.introOutroPositionOffset, 0.0f);
			initialposition += boardPosition;
			switch (toLoad.LevelBoard) {
				case Board.BoardType.Triangle:
                    loadedLevelBoard = GameObject.Instantiate(BoardManager.Instance.settings.triangleBoard, initialposition, Quaternion.identity).GetComponent<Board>();
					break;
				case Board.BoardType.Star:
                    loadedLevelBoard = GameObject.Instantiate(BoardManager.Instance.settings.starBoard, initialposition, Quaternion.identity).GetComponent<Board>(); ;
					break;
				case Board.BoardType.Square:
                    loadedLevelBoard = GameObject.Instantiate(BoardManager.Instance.settings.squareBoard, initialposition, Quaternion.identity).GetComponent<Board>(); ;
					break;
				case Board.BoardType.DoubleDiamond:
                    loadedLevelBoard = GameObject.Instantiate(BoardManager.Instance.settings.doubleDiamondBoard, initialposition, Quaternion.identity).GetComponent<Board>(); ;
					break;
				case Board.BoardType.Circle:
                    loadedLevelBoard = GameObject.Instantiate(BoardManager.Instance.settings.circleBoard, initialposition, Quaternion.identity).GetComponent<Board>(); ;
					break;
				case Board.BoardType.Hexagon:
                    loadedLevelBoard = GameObject.Instantiate(BoardManager.Instance.settings.hexagonBoard, initialposition, Quaternion.identity).GetComponent<Board>(); ;
					break;
				case Board.BoardType.Cross:
                    loadedLevelBoard = GameObject.Instantiate(BoardManager.Instance.settings.crossBoard, initialposition, Quaternion.identity).GetComponent<Board>(); ;
					break;
                case Board.BoardType.Line:
                    loadedLevelBoard = GameObject.Instantiate(BoardManager.Instance.settings.lineBoard, initialposition, Quaternion.identity).GetComponent<Board>(); ;
                    break;
			}

            // The discard pile's end points follow the new board's layout plus the load position;
            // they are only updated when a new board is built.
            DiscardPileManager.Instance.farLeft.localPosition = loadedLevelBoard.discardManagerFarLeft + loadPosition;
            DiscardPileManager.Instance.farRight.localPosition = loadedLevelBoard.discardManagerFarRight + loadPosition;

			// This needs to be called after the board has been defined
			MainCamera.Instance.MoveCamera(BoardPosition, -1.0f);

			loadedLevelBoard.AnimIntro(initialposition - new Vector3(0.0f, -BoardManager.Instance.settings.introOutroPositionOffset, 0.0f));
			while (loadedLevelBoard.isBoardAnimationRunning.Value) {
				yield return Timing.WaitForOneFrame;
			}
			loadedLevelBoard.AnimButtonIntro();
			while (loadedLevelBoard.isButtonAnimationRunning.Value) {
				yield return Timing.WaitForOneFrame;
			}
		}

		// Feed data
		foreach (LevelPiece piece in toLoad.LevelPieces) {
            // Each piece is spawned above its hole at introInitialOutroFinalPositionHeight. Pieces
            // of any type other than Blue come from the red pool. initialPosition and
            // initialBoardHole record where ResetPositions and IEOnResetRequest will return the
            // piece.
            BoardHole currentHole = loadedLevelBoard.FindHoleWithID(piece.boardHoleID);
            ObjectPool pool = piece.pieceType == PEGPiece.PieceType.Blue ? ObjectPools.Instance.bluePEGPieceObjectPool : ObjectPools.Instance.redPEGPieceObjectPool;
            GameObject toUse = pool.Spawn(currentHole.gameObject.transform.position + new Vector3(0f, PEGPieceManager.Instance.settings.introInitialOutroFinalPositionHeight, 0f), Quaternion.identity);
            PEGPiece pegPiece = toUse.GetComponent<PEGPiece>();

            pegPiece.initialPosition = currentHole.gameObject.transform.position;
            
            pegPiece.initialBoardHole = loadedLevelBoard.FindHoleWithID(piece.boardHoleID);
            currentHole.currentPEGPiece = pegPiece;
		}
		// Called after every hole has been filled.
		loadedLevelBoard.UpdateTargetColorCount();
		// The intro moves the pieces down; input is unlocked only after it finishes.
		yield return Timing.WaitUntilDone(Timing.RunCoroutine(IEAnimMovePieces(false), GAME_MANAGER_ANIMATION));

		_isIntroOrOutroAnimationRunning = false;
		UIHelper.Instance.areInteractablesLocked.LocalValue = false;
	}

    /// <summary>
    /// levelIndex must be a valid index into levelSequence.levels. Without isTutorial the load
    /// position is read from loadedLevelBoard before the coroutine runs, so a board must already
    /// exist.
    /// </summary>
    public void LoadLevel(LevelCollectionSO levelSequence, int levelIndex, System.Action actionWhenLastLevelCleared, Board boardToUse = null, bool isTutorial = false) {
        UIHelper.Instance.areInteractablesLocked.LocalValue = true;

        loadedLevelSequence = levelSequence;
        _loadedLevelIndex.LocalValue = levelIndex;

        loadedLevel = loadedLevelSequence.levels[_loadedLevelIndex.LocalValue];

        isBroDuckLevel = (_loadedLevelIndex.LocalValue == 6 && loadedLevel.LevelBoard == Board.BoardType.Circle);

        redPiecesMoved = 0;
        // A sequence left midway leaves its action behind; only this sequence's action runs.
        _actionWhenLastLevelCleared.Clear();
        _forceLevelClearAction = false;
        _actionWhenLastLevelCleared.Enqueue(actionWhenLastLevelCleared);

        Timing.RunCoroutine(LoadLevelSequence(loadedLevel, isTutorial ? _tutorialArea.transform.position : loadedLevelBoard.UndoResetRedoButtonPosition, boardToUse, isTutorial), GAME_MANAGER_ANIMATION);
    }

    /// <summary>
    /// Sets no isDailyLevel; FindNextLevel asks DailyLevelManager for the next level only when that
    /// flag is true, and the null sequence leaves the other branches nothing to read.
    /// </summary>
    public void LoadDailyLevel(ILevel toLoad, int levelIndex, System.Action actionWhenLastLevelCleared, Board boardToUse = null, bool isTutorial = false) {
        UIHelper.Instance.areInteractablesLocked.LocalValue = true;

        loadedLevelSequence = null;
        _loadedLevelIndex.LocalValue = levelIndex;

        loadedLevel = toLoad;

        isBroDuckLevel = false;

        redPiecesMoved = 0;
        _actionWhenLastLevelCleared.Clear();
        _forceLevelClearAction = false;
        _actionWhenLastLevelCleared.Enqueue(actionWhenLastLevelCleared);

        Timing.RunCoroutine(LoadLevelSequence(toLoad, isTutorial ? _tutorialArea.transform.position : loadedLevelBoard.UndoResetRedoButtonPosition, boardToUse, isTutorial), GAME_MANAGER_ANIMATION);
    }

    /// <summary>
    /// The index is raised before the lookup, so FindNextLevel returns the following level. For
    /// example, after the last of 10 levels (index 9) the index becomes 10, 10 is not below the
    /// count of 10, the result is null, and the queue is drained.
    /// </summary>
    public void AttemptToLoadNextLevel() {
        _loadedLevelIndex.LocalValue++;

        ILevel toUse = FindNextLevel();

        // Runs on every call while the counter equals 19.
        if (_levelsCleared.LocalValue == 19) {
            PlatformManager.Instance.AttemptToOpenRateGameScreen();
        }

        if (toUse == null || _forceLevelClearAction) {
            // The count is read up front, so an action that enqueues more actions while it runs
            // does not get them run in this pass.
            int count = _actionWhenLastLevelCleared.Count;
            for (int i = 0; i < count; i++) {
                System.Action action = _actionWhenLastLevelCleared.Dequeue();
                action.Invoke();
            }

            _forceLevelClearAction = false;
        } else {
            loadedLevel = FindNextLevel();
            // Unlike LoadLevel, this also requires isDailyLevel to be false.
            isBroDuckLevel = (_loadedLevelIndex.LocalValue == 6 && loadedLevel.LevelBoard == Board.BoardType.Circle && !isDailyLevel);

            redPiecesMoved = 0;

            Timing.RunCoroutine(LoadLevelSequence(loadedLevel, loadedLevelBoard.UndoResetRedoButtonPosition), GAME_MANAGER_ANIMATION);
        }
    }

    /// <summary>
    /// Daily levels come from DailyLevelManager by board type and index; a sequence returns null
    /// once the index passes its last level.
    /// </summary>
    protected ILevel FindNextLevel() {
        if (loadedLevel == null) {
            return loadedLevelSequence.levels[0];
        }

        if (isDailyLevel) {
            return DailyLevelManager.Instance.GetDailyLevel(loadedLevelBoard.boardType, _loadedLevelIndex.LocalValue);
        }

        if (loadedLevelSequence.levels.Count > _loadedLevelIndex.LocalValue) {
            return loadedLevelSequence.levels[_loadedLevelIndex.LocalValue];
        }
        return null;
    }

    public void SetPossibleMovement (PEGPiece toJudge, Vector3 targetPosition) {
        if (!_showHints.LocalValue || toJudge == null) {
            return;
        }
        // The outline pool is chosen by the piece's color, and each outline is tracked so it can
        // be returned later.
        ObjectPool obj = toJudge.pieceType == PEGPiece.PieceType.Blue ? ObjectPools.Instance.bluePEGPieceOutlineObjectPool : ObjectPools.Instance.redPEGPieceOutlineObjectPool;
        GameObject toUse = obj.Spawn(targetPosition, Quaternion.identity);
        _possibleMovements.Add(toUse.GetComponent<PEGPieceOutline>());
    }

    public void CleanPossibleMovements () {
        foreach (PEGPieceOutline suggestion in _possibleMovements) {
            // The pool is chosen by the outline's own type, so each outline goes back to the pool
            // it came from.
            ObjectPool obj = suggestion.outlineType == PEGPiece.PieceType.Blue ? ObjectPools.Instance.bluePEGPieceOutlineObjectPool : ObjectPools.Instance.redPEGPieceOutlineObjectPool;
            obj.Despawn(suggestion);
        }
        _possibleMovements.Clear();
    }

    /// <summary>
    /// Ignores taps while a clear or a move is under way. Otherwise the tap either deselects,
    /// selects a piece and shows hints, jumps to the tapped hole, or moves the selection to the
    /// tapped piece. Only the last two reach CheckIfLevelCleared.
    /// </summary>
    public void HoleHasBeenSelected (BoardHole newlySelectedBoardHole) {
        if (levelCleared || IsAPieceMoving) {
            return;
        }

        // Tapping an empty hole with no piece selected just clears the hints and the selection.
        if (newlySelectedBoardHole.currentPEGPiece == null) {
            if (loadedLevelBoard == null || loadedLevelBoard.currentlySelected == null || loadedLevelBoard.currentlySelected.currentPEGPiece == null) {
                CleanPossibleMovements();

                if (loadedLevelBoard.currentlySelected != null && loadedLevelBoard.currentlySelected.currentPEGPiece != null) {
                    loadedLevelBoard.currentlySelected.currentPEGPiece.PieceWasDeselected();
                }

                loadedLevelBoard.currentlySelected = null;
                return;
            }
        }

        if (newlySelectedBoardHole.currentPEGPiece != null && loadedLevelBoard.currentlySelected != null && newlySelectedBoardHole.Equals(loadedLevelBoard.currentlySelected)) {
            // Already selected piece is clicked
            loadedLevelBoard.currentlySelected = null;
            newlySelectedBoardHole.currentPEGPiece.PieceWasDeselected();
            CleanPossibleMovements();
            return;
        }

        // Reaching here with nothing selected means the hole has a piece, because the empty-hole
        // case has already returned.
        if (loadedLevelBoard.currentlySelected == null) {
            // New piece being selected
            loadedLevelBoard.currentlySelected = newlySelectedBoardHole;
            loadedLevelBoard.currentlySelected.currentPEGPiece.PieceWasSelected();

            foreach (BoardHole validPosition in loadedLevelBoard.currentlySelected.GetValidPositions()) {
                SetPossibleMovement(loadedLevelBoard.currentlySelected.currentPEGPiece, validPosition.gameObject.transform.position);
            }
            return;
        }

        CleanPossibleMovements();

        PossibleMovement toSelect = null;
        foreach (PossibleMovement move in loadedLevelBoard.currentlySelected.GetValidMovements()) {
            if (move.newPosition.Equals(newlySelectedBoardHole)) {
                toSelect = move;
                break;
            }
        }

        if (toSelect != null) {
            // The undo entry is recorded before any hole reference changes, so it captures the
            // position before the move.
            MovementManager.Instance.AddToUndo(toSelect, loadedLevelBoard.currentlySelected);
            loadedLevelBoard.currentlySelected.currentPEGPiece.MovePieceToNewHole(toSelect.pathToNewPosition, toSelect.middleHole.currentPEGPiece);

            _PEGPiecesMoved.LocalValue++;

            // Discard the middle PEG when it has the same color
            if (toSelect.middleHole.currentPEGPiece.pieceType == loadedLevelBoard.currentlySelected.currentPEGPiece.pieceType) {
                BoardHole middleHole = loadedLevelBoard.FindHoleWithID(toSelect.middleHole.id);
                lastDiscarded = middleHole.currentPEGPiece;
                middleHole.currentPEGPiece = null;
            }

            // The destination hole takes the piece before the source hole is emptied, since the
            // piece is read from the source hole.
            loadedLevelBoard.FindHoleWithID(toSelect.newPosition.id).currentPEGPiece = loadedLevelBoard.currentlySelected.currentPEGPiece;
            loadedLevelBoard.currentlySelected.currentPEGPiece = null;
            loadedLevelBoard.currentlySelected = null;
        } else if (loadedLevelBoard.currentlySelected.currentPEGPiece != null) {
            // A hole has been selected, so we have to override the deselection method here
            loadedLevelBoard.currentlySelected.currentPEGPiece.PieceWasDeselected();
            loadedLevelBoard.currentlySelected = null;

            if (newlySelectedBoardHole.currentPEGPiece != null) {
                loadedLevelBoard.currentlySelected = newlySelectedBoardHole;
                loadedLevelBoard.currentlySelected.currentPEGPiece.PieceWasSelected();

                foreach (BoardHole validPosition in loadedLevelBoard.currentlySelected.GetValidPositions()) {
                    SetPossibleMovement(loadedLevelBoard.currentlySelected.currentPEGPiece, validPosition.gameObject.transform.position);
                }
            }
        }

        CheckIfLevelCleared();
    }

    /// <summary>
    /// Only notifies the piece; currentlySelected stays set, and ClearSelectionData is what clears
    /// it.
    /// </summary>
    public void DeselectPEGPiece () {
        if (loadedLevelBoard.currentlySelected != null && loadedLevelBoard.currentlySelected.currentPEGPiece != null) {
            loadedLevelBoard.currentlySelected.currentPEGPiece.PieceWasDeselected();
        }
    }

    /// <summary>
    /// Clears the movement hints and optionally deselects the selected piece
    /// </summary>
    public void ClearSelectionData(bool deselectPiece = true) {
        CleanPossibleMovements();
        if (deselectPiece) {
            DeselectPEGPiece();
            loadedLevelBoard.currentlySelected = null;
        }
    }

    /// <summary>
    /// The queue must exist before LoadLevel, LoadDailyLevel or BoardUnlocked clear it.
    /// </summary>
    private void Awake() {
        _actionWhenLastLevelCleared = new Queue<System.Action>();
    }
}
