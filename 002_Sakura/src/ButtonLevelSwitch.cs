/*
 * Steps play to the next or previous level, either in the loaded sequence or among the day's daily
 * levels, and fades itself out at the matching end. ChangeLevel first updates the shared index and
 * GameManager's loaded level. It then sends away every piece on the board and in the discard pile
 * and spawns pooled pieces into the holes the new level lists. Both buttons listen to the shared
 * index, and each fade coroutine is tagged with the button type so that a new fade replaces the
 * old one.
 */
using MovementEffects;
using Sakura.Core;
using Sakura.Core.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A class to be used by next level/previous level buttons in mobile build. Change level along with board holes logically (the button may "hide" itself depending on circunstance).
/// </summary>
[RequireComponent(typeof(Image))]
public class ButtonLevelSwitch : SakuraButton
{
    #region Pre-Defined
    [Header("Pre-Defined")]
    [SerializeField]
    private SakuraInt _selectedLevelIndex;

    [SerializeField]
    private SakuraBool _changeButtonStateImmediately;

    [SerializeField]
    private EButtonType _buttonType;
    #endregion

    #region Private Constants
    /// <summary>
    /// The button type is appended to this tag, so the previous and next buttons each kill only
    /// their own fade.
    /// </summary>
    private const string BLS_FADING_EFFECT = "ButtonLevelSwitch_FADING_EFFECT";
    #endregion

    #region Private Variables
    private bool _isLocked;
    private Image _thisImage;
    #endregion

    #region Protected Properties
    /// <summary>
    /// A hidden button stays non-interactable even when the base class's own conditions would
    /// unlock it.
    /// </summary>
    protected override bool ToBeUnlockedCondition
    {
        get
        {
            return base.ToBeUnlockedCondition && !_isLocked;
        }
    }
    #endregion

    #region Public Methods
    public void ChangeLevel()
    {
        ChangeLevelLogically();
        #region clean current level
        // The selection is cleared first and each hole drops its piece reference immediately,
        // while the piece itself is moved aside and disabled later by IECleanPEGPiece.
        Singleton<GameManager>.Instance.DeselectPEGPiece();
        Singleton<GameManager>.Instance.loadedLevelBoard.currentlySelected = null;
        foreach (BoardHole currentHole in Singleton<GameManager>.Instance.loadedLevelBoard.boardHoles)
        {
            PEGPiece toRemove = currentHole.currentPEGPiece;
            if (toRemove != null)
            {
                Timing.RunCoroutine(IECleanPEGPiece(toRemove));
            }
            currentHole.currentPEGPiece = null;
        }
        foreach (PEGPiece currentPiece in Singleton<DiscardPileManager>.Instance.discardedPieces)
        {
            if (currentPiece != null)
            {
                Timing.RunCoroutine(IECleanPEGPiece(currentPiece));
            }
        }
        // The discard list is cleared only after its pieces have been handed to cleanup
        // coroutines, because clearing it inside the loop would change the collection being
        // enumerated.
        Singleton<MovementManager>.Instance.ResetRequest();
        Singleton<DiscardPileManager>.Instance.discardedPieces.Clear();
        #endregion

        #region new level
        // Each level piece goes into the hole whose id matches, drawn from the blue pool for Blue
        // pieces and from the red pool otherwise.
        for (int i = 0; i < Singleton<GameManager>.Instance.loadedLevel.LevelPieces.Count; i++)
        {
            LevelPiece currentPiece = Singleton<GameManager>.Instance.loadedLevel.LevelPieces[i];
            foreach (BoardHole currentHole in Singleton<GameManager>.Instance.loadedLevelBoard.boardHoles)
            {
                if (currentHole.id != currentPiece.boardHoleID)
                {
                    continue;
                }
                currentHole.currentPEGPiece = (currentPiece.pieceType == PEGPiece.PieceType.Blue ?
                    Singleton<ObjectPools>.Instance.bluePEGPieceObjectPool : Singleton<ObjectPools>.Instance.redPEGPieceObjectPool).Spawn(currentHole.transform.position, Quaternion.identity, null).GetComponent<PEGPiece>();
                currentHole.currentPEGPiece.initialPosition = currentHole.gameObject.transform.position;
                currentHole.currentPEGPiece.initialBoardHole = Singleton<GameManager>.Instance.loadedLevelBoard.FindHoleWithID(currentPiece.boardHoleID);
            }
        }
        // Runs once, after every listed hole has received its new piece.
        Singleton<GameManager>.Instance.loadedLevelBoard.UpdateTargetColorCount();
        #endregion
    }
    #endregion

    /// <summary>
    /// Logically change which level is being loaded from the loaded level sequence.
    /// </summary>
    private void ChangeLevelLogically()
    {
        // Set true so that any fade started during this change completes at once, because
        // GraduallyFadeButton then uses a zero duration; IEChangeButtonStateImmediatelyReset turns
        // it off again.
        _changeButtonStateImmediately.LocalValue = true;
        Singleton<MovementManager>.Instance.lastMovedPiecePosition = null;
        Timing.KillCoroutines(MovementManager.ATTEMPT_TO_AUTO_SELECT_LAST_PIECE);

        switch (_buttonType)
        {
            case EButtonType.NextLevel:
                // The index changes before the level lookup below, so the lookup uses the new
                // value.
                _selectedLevelIndex.LocalValue++;
                break;
            case EButtonType.PreviousLevel:
                _selectedLevelIndex.LocalValue--;
                break;
            default:
                break;
        }
        Singleton<GameManager>.Instance.CleanPossibleMovements();

        if (!Singleton<GameManager>.Instance.isDailyLevel)
        {
            // The index must lie within the sequence's levels; EvaluateButton hides each button at
            // its end of the range to keep it there.
            Singleton<GameManager>.Instance.loadedLevel = Singleton<GameManager>.Instance.loadedLevelSequence.levels[_selectedLevelIndex.LocalValue];
        }
        else
        {
            Singleton<GameManager>.Instance.loadedLevel = Singleton<DailyLevelManager>.Instance.GetDailyLevel(Singleton<GameManager>.Instance.loadedLevelBoard.boardType, _selectedLevelIndex.LocalValue);
        }

        // Forbidding animations for one frame.
        Timing.RunCoroutine(IEChangeButtonStateImmediatelyReset());
    }

    /// <summary>
    /// Makes the change button state instantly equals to false after one frame.
    /// </summary>
    private IEnumerator<float> IEChangeButtonStateImmediatelyReset()
    {
        // Waiting one frame keeps the flag true for anything else that runs this frame.
        yield return Timing.WaitForOneFrame;
        _changeButtonStateImmediately.LocalValue = false;
    }

    private IEnumerator<float> IECleanPEGPiece(PEGPiece toClean)
    {
        toClean.PieceWasDeselected();
        toClean.CleanPiece();
        // The piece is shifted 50 units on every axis and is only deactivated after the go-out
        // wait plus half a second.
        toClean.transform.position += Vector3.one * 50f;
        yield return Timing.WaitForSeconds(Singleton<PEGPieceManager>.Instance.settings.goOutWaitTime + 0.5f);
        toClean.gameObject.SetActive(false);
    }

    #region Event Handling
    private void OnSelectedLevelIndexChange(object sender, Sakura.Core.ValueChangedEventArgs<int> args)
    {
        EvaluateButton();
    }
    #endregion

    #region Auxiliary Methods
    private void EvaluateButton()
    {
        // With no sequence loaded outside daily mode there are no levels to step through, so the
        // button hides.
        if (Singleton<GameManager>.Instance.loadedLevelSequence == null && !Singleton<GameManager>.Instance.isDailyLevel)
        {
            HideButton();
            return;
        }
        // In daily mode the count is the board type's maximum index plus one, so a maximum index
        // of 4 gives 5 levels, indices 0 to 4.
        int maximumIndex = Singleton<GameManager>.Instance.isDailyLevel ? Singleton<DailyLevelManager>.Instance.boardTypeMaxLevelIndexDictionary[Singleton<GameManager>.Instance.loadedLevelBoard.boardType] + 1 : Singleton<GameManager>.Instance.loadedLevelSequence.levels.Count;
        // The last index is checked before 0, so when only one level exists Previous is hidden
        // here as well.
        if (_selectedLevelIndex.LocalValue == maximumIndex - 1)
        {
            switch (_buttonType)
            {
                case EButtonType.NextLevel:
                    HideButton();
                    break;
                case EButtonType.PreviousLevel:
                    // For example, with 5 levels at index 4, Next hides and Previous shows.
                    if (maximumIndex > 1)
                    {
                        ShowButton();
                    }
                    else
                    {
                        HideButton();
                    }
                    break;
                default:
                    break;
            }
        }
        else if (_selectedLevelIndex.LocalValue == 0)
        {
            switch (_buttonType)
            {
                case EButtonType.NextLevel:
                    ShowButton();
                    break;
                case EButtonType.PreviousLevel:
                    HideButton();
                    break;
                default:
                    break;
            }
        }
        else if (_selectedLevelIndex.LocalValue < 0 || _selectedLevelIndex.LocalValue >= maximumIndex)
        {
            HideButton();
        }
        else
        {
            ShowButton();
        }
    }
    #endregion

    #region Gradual Animation
    private IEnumerator<float> GraduallyFadeButton(bool isFadingIn)
    {
        Color colorWithTargetAlpha = _thisImage.color.GetColorWithNewAlpha(isFadingIn ? 1f : 0f);
        Color startColor = _thisImage.color;
        float elapsedTime = 0f;
        // A zero duration skips the loop, so the color jumps straight to the target alpha;
        // otherwise the fade takes the board's intro time.
        float movementTime = _changeButtonStateImmediately.LocalValue ? 0f : Singleton<BoardManager>.Instance.settings.IntroTime;
        while (elapsedTime < movementTime)
        {
            _thisImage.color = Color.Lerp(startColor, colorWithTargetAlpha, (elapsedTime / movementTime));
            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }
        _thisImage.color = colorWithTargetAlpha;
    }

    private void AttemptToKillCoroutines()
    {
        Timing.KillCoroutines(BLS_FADING_EFFECT.GetStringWithAppend(_buttonType.ToString()));
    }

    private void ShowButton()
    {
        // The lock is set before SetInteractableValue so that ToBeUnlockedCondition already
        // reflects the new state.
        _isLocked = false;
        SetInteractableValue();
        // Any running fade of this button type is stopped first so that two fades never compete
        // for the image color.
        AttemptToKillCoroutines();
        Timing.RunCoroutine(GraduallyFadeButton(true), BLS_FADING_EFFECT.GetStringWithAppend(_buttonType.ToString()));
    }

    private void HideButton()
    {
        _isLocked = true;
        SetInteractableValue();
        AttemptToKillCoroutines();
        Timing.RunCoroutine(GraduallyFadeButton(false), BLS_FADING_EFFECT.GetStringWithAppend(_buttonType.ToString()));
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        _thisImage = this.gameObject.GetComponent<Image>();
        // The button starts fully transparent, and the first EvaluateButton in Start either fades
        // it in or keeps it at alpha 0.
        _thisImage.color = _thisImage.color.GetColorWithNewAlpha(0f);
    }

    protected override void Start()
    {
        base.Start();
        _selectedLevelIndex.Instance.ValueHasChanged += OnSelectedLevelIndexChange;
        EvaluateButton();
        SetInteractableValue();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _selectedLevelIndex.Instance.ValueHasChanged -= OnSelectedLevelIndexChange;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // _startHasPassed comes from the base class; before Start has run, Start does the first
        // evaluation itself.
        if (_startHasPassed)
        {
            EvaluateButton();
            SetInteractableValue();
        }
    }

    #region Enum
    private enum EButtonType
    {
        PreviousLevel,
        NextLevel
    }
    #endregion
}
