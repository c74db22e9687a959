/*
 * Shows one lock on the board selection menu: an animated lock sprite, a legend image of the board
 * whose progress is tracked, and a progress label. Unlocking fires the sprite's Unlock trigger and
 * waits the configured time. It then fades legend and label out and the board's dummy image to
 * full alpha, hides all three, and activates the real board. Locking works the other way: legend,
 * label and dummy image are shown first and faded in, with the dummy at half alpha. The sound flag
 * on LockSoundEffects is set for each run and cleared when the fade finishes.
 */
using UnityEngine.UI;
using UnityEngine;
using Sakura.Core;
using MovementEffects;
using System.Collections.Generic;
using Sakura.Core.Tools;
using TMPro;

public class BoardUnlockProgress : MonoBehaviour
{
    [Header("Pre-Defined")]
    [SerializeField] private Image _progressLegendGraphic = null;
    [SerializeField] private Animator _lockSprite = null;
    [SerializeField] LockSoundEffects _lockSoundEffects = null;
    [SerializeField] private LabelBoardUnlockProgress _unlockProgress = null;
    [SerializeField] private BoardUnlockProgressSO _settings = null;

    [Header("Runtime Definable")]
    [SerializeField][ReadOnly] private SpriteRenderer _lockedBoardImage;

    /// <summary>
    /// Board this lock covers, supplied by SetUnlockInformation; RunLockAnimation, and
    /// RunUnlockAnimation without ignoreBoardToUnlock, need it set.
    /// </summary>
    [SerializeField][ReadOnly] private BoardInformation _currentLockInformation;

    public void SetLockTrigger(string triggerName)
    {
        _lockSprite.SetTrigger(triggerName);
    }

    public void OffsetLockPosition(Vector3 toAdd)
    {
        // Moves only the lock sprite, not this object.
        _lockSprite.transform.position += toAdd;
    }

    public void RunUnlockAnimation(bool ignoreBoardToUnlock = false, bool playSE = false)
    {
        _lockSoundEffects.shouldPlaySE = playSE;

        // With ignoreBoardToUnlock, no board image is faded and no board object is activated.
        _lockedBoardImage = (ignoreBoardToUnlock) ? null : _currentLockInformation.spawnedDummyImage.GetComponent<SpriteRenderer>();
        // The fade waits on this handle, so legend and label begin fading only after the unlock
        // wait elapses.
        CoroutineHandle unlockCoroutine = Timing.RunCoroutine(EUnlockLock());
        Timing.RunCoroutine(EFadeLegendTextAndBoard(unlockCoroutine, (ignoreBoardToUnlock) ? null : _currentLockInformation.board.gameObject));
    }

    public void RunLockAnimation(bool playSE = false)
    {
        _lockSoundEffects.shouldPlaySE = playSE;

        _lockedBoardImage = _currentLockInformation.spawnedDummyImage.GetComponent<SpriteRenderer>();
        CoroutineHandle lockCoroutine = Timing.RunCoroutine(ELock());
        Timing.RunCoroutine(EFadeLegendTextAndBoard(lockCoroutine, invert: true));
    }

    public IEnumerator<float> ELock()
    {
        _lockSprite.SetTrigger("Lock");
        yield return Timing.WaitForSeconds(_settings.lockAnimationTime);
    }

    public void SetUnlockInformation(BoardInformation current) => _currentLockInformation = current;

    private IEnumerator<float> EUnlockLock()
    {
        _lockSprite.SetTrigger("Unlock");
        yield return Timing.WaitForSeconds(_settings.lockUnlockAnimationTime);
    }

    /// <summary>
    /// When invert is false, legend and label fade to alpha 0 and the board image to alpha 1, then
    /// all three are deactivated. When invert is true, they are activated first and faded to alpha
    /// 1, with the board image going to 0.5. With legendAndWordsFadeTime 1 and 0.4 s elapsed, every
    /// color is 40% of the way to its target.
    /// </summary>
    private IEnumerator<float> EFadeLegendTextAndBoard(CoroutineHandle toWait, GameObject newActiveBoard = null, bool invert = false)
    {
        if (invert)
        {
            _progressLegendGraphic.gameObject.SetActive(true);
            _unlockProgress.thisTextMeshProUGUI.gameObject.SetActive(true);

            if (_lockedBoardImage != null) _lockedBoardImage.gameObject.SetActive(true);
        }

        yield return Timing.WaitUntilDone(toWait);
        float elapsedTime = 0f;
        Color startLegendColor = _progressLegendGraphic.color;
        Color targetLegendColor = startLegendColor.GetColorWithNewAlpha((invert) ? 1f : 0f);
        Color startTextColor = _unlockProgress.thisTextMeshProUGUI.color;
        Color targetTextColor = startTextColor.GetColorWithNewAlpha((invert) ? 1f : 0f);

        Color startBoardColor = (_lockedBoardImage != null) ? _lockedBoardImage.color : Color.white;
        Color boardColor = startBoardColor.GetColorWithNewAlpha((invert) ? 0.5f : 1f);

        float movementTime = _settings.legendAndWordsFadeTime;
        while (elapsedTime < movementTime)
        {
            _progressLegendGraphic.color = Color.Lerp(startLegendColor, targetLegendColor, elapsedTime / movementTime);
            _unlockProgress.thisTextMeshProUGUI.color = Color.Lerp(startTextColor, targetTextColor, elapsedTime / movementTime);
            if (_lockedBoardImage != null) _lockedBoardImage.color = Color.Lerp(startBoardColor, boardColor, elapsedTime / movementTime);

            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        if (!invert)
        {
            _progressLegendGraphic.gameObject.SetActive(false);
            _unlockProgress.thisTextMeshProUGUI.gameObject.SetActive(false);
            if (_lockedBoardImage != null) _lockedBoardImage.gameObject.SetActive(false);
        }

        // The real board is turned on only after its dummy image has been hidden.
        if (newActiveBoard != null) newActiveBoard.SetActive(true);

        _lockedBoardImage = null;

        _lockSoundEffects.shouldPlaySE = false;
    }

    /// <summary>
    /// Fires the Lock trigger with no fade and no change to the sound flag.
    /// </summary>
    public void MakeInvisible() => _lockSprite.SetTrigger("Lock");

    public void ChangeBoardMiniImage(Sprite newImage) => _progressLegendGraphic.sprite = newImage;

    public void ChangeBoardProgressToTrack(SakuraString newProgressToTrack, int requiredCompletedLevels) => _unlockProgress.ChangeBoardProgressToTrack(newProgressToTrack, requiredCompletedLevels);
}
