/*
 * Fades every level number label on this canvas in or out over the board settings' IntroTime. Each
 * public call first kills the running fades by their shared tag and snaps labels that are fully
 * opaque or fully clear to the fade's start alpha. It then enables the canvas and starts one
 * alpha-lerp coroutine per label. Hiding also starts a timer that disables the canvas after the
 * same duration, and because the timer uses the same tag, a later Show cancels it.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using Sakura.Core;

[RequireComponent(typeof(Canvas))]
public class LevelNumbersHandler : CustomMonoBehaviour
{
    /// <summary>
    /// Every fade coroutine and the canvas-disable timer share this tag, so one KillCoroutines call
    /// stops all of them.
    /// </summary>
    const string LEVEL_NUMBER_FADE_TAG = "LEVEL_NUMBER_FADE";

    [HideInInspector]
    [SerializeField]
    List<LevelNumberTextColor> _levelNumbers;

    Canvas _thisLevelNumberCanvas;

    #region Public Methods

    public void HideLevelNumbers()
    {
        AttemptToKillOldFadeCoroutines();

        // Guarantees that the fades will always start from the current transparency, avoiding big problems or jumps on disappearing.
        foreach (var levelNumber in _levelNumbers)
        {
            // Labels at alpha 0 are set to 1, while a label left half-faded by a killed fade keeps
            // its alpha because ignoreIfSemiTransparent is true.
            levelNumber.ChangeColor(levelNumber.CurrentColor.GetColorWithNewAlpha(1f), true);
        }

        _thisLevelNumberCanvas.enabled = true;

        foreach (var levelNumber in _levelNumbers)
        {
            Timing.RunCoroutine(GraduallyChangeNumbersAlpha(levelNumber, true), LEVEL_NUMBER_FADE_TAG);
        }

        // The timer lasts as long as the fades, so the canvas is turned off only once the numbers
        // have reached alpha 0.
        Timing.RunCoroutine(DisableCanvasAfterTimer(BoardManager.Instance.settings.IntroTime), LEVEL_NUMBER_FADE_TAG);
    }

    public void ShowLevelNumbers()
    {
        AttemptToKillOldFadeCoroutines();

        // Guarantees that the fades will always start from the current transparency, avoiding big problems or jumps on disappearing.
        foreach (var levelNumber in _levelNumbers)
        {
            levelNumber.ChangeColor(levelNumber.CurrentColor.GetColorWithNewAlpha(0f), true);
        }

        _thisLevelNumberCanvas.enabled = true;

        foreach (var levelNumber in _levelNumbers)
        {
            Timing.RunCoroutine(GraduallyChangeNumbersAlpha(levelNumber, false), LEVEL_NUMBER_FADE_TAG);
        }
    }

    #endregion

    #region Coroutines

    private void AttemptToKillOldFadeCoroutines()
    {
        Timing.KillCoroutines(LEVEL_NUMBER_FADE_TAG);
    }

    private IEnumerator<float> DisableCanvasAfterTimer(float amountOfSeconds)
    {
        yield return Timing.WaitForSeconds(amountOfSeconds);
        _thisLevelNumberCanvas.enabled = false;
    }

    private IEnumerator<float> GraduallyChangeNumbersAlpha(LevelNumberTextColor levelNumber, bool disappearLetters)
    {
        // Only the alpha changes, so the label keeps its current blue or red while it fades.
        Color colorWithTargetAlpha = levelNumber.CurrentColor.GetColorWithNewAlpha(disappearLetters ? 0f : 1f);
        Color startColor = levelNumber.CurrentColor;
        float elapsedTime = 0f;

        float movementTime = BoardManager.Instance.settings.IntroTime;

        while (elapsedTime < movementTime)
        {
            // Worked example: with IntroTime 2 and elapsedTime 0.5, the interpolation factor is
            // 0.25, so a fade from alpha 1 to 0 gives alpha 0.75; the call uses the default flag,
            // so it always applies.
            levelNumber.ChangeColor(Color.Lerp(startColor, colorWithTargetAlpha, elapsedTime / movementTime));

            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        // The loop exits before the factor reaches 1, so the target is set exactly here; if
        // IntroTime is 0 or less, the loop is skipped and the target applies at once.
        levelNumber.ChangeColor(colorWithTargetAlpha);
    }

    #endregion

    private void Awake()
    {
        _thisLevelNumberCanvas = gameObject.GetComponent<Canvas>();
    }
}
