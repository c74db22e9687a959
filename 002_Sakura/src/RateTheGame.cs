/*
 * Fades a rating prompt's background and two button images together over one second, fading in on
 * Start and, on FadeOutAndDestroy, fading to alpha 0 and then destroying the GameObject. Both
 * fades share one coroutine tag, so starting the fade-out kills a fade-in still in progress. Each
 * fade starts from the current colors, so an interrupted fade-in continues down from its partial
 * alpha. If the scene colors already have alpha 1, the fade-in changes nothing visible.
 */
using MovementEffects;
using Sakura.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateTheGame : MonoBehaviour
{
    private const string FADE_ANIMATION = "RateTheGame_Fade";

    [SerializeField]
    private Image _rateTheGameBackground;
    [SerializeField]
    private Button _buttonRateGame;
    [SerializeField]
    private Button _exitRateTheGameScreen;

    private bool _alreadyDestroying = false;

    protected IEnumerator<float> IEFade(bool fadeIn)
    {
        Color rateTargetColor = _rateTheGameBackground.color.GetColorWithNewAlpha(fadeIn ? 1f : 0f);
        Color rateColor = _rateTheGameBackground.color;
        Color buttonRateTargetColor = _buttonRateGame.image.color.GetColorWithNewAlpha(fadeIn ? 1f : 0f);
        Color buttonRateColor = _buttonRateGame.image.color;
        Color buttonExitRateTargetColor = _exitRateTheGameScreen.image.color.GetColorWithNewAlpha(fadeIn ? 1f : 0f);
        Color buttonExitRateColor = _exitRateTheGameScreen.image.color;

        // Lerps each color by elapsed time over 1 s, from the colors present when the fade starts;
        // at 60 fps that is about 60 steps. The last step inside the loop stays below 1, so the
        // targets are assigned afterwards to finish exactly.
        float elapsedTime = 0f;
        const float movementTime = 1f;
        while (elapsedTime < movementTime)
        {
            _rateTheGameBackground.color = Color.Lerp(rateColor, rateTargetColor, elapsedTime / movementTime);
            _buttonRateGame.image.color = Color.Lerp(buttonRateColor, buttonRateTargetColor, elapsedTime / movementTime);
            _exitRateTheGameScreen.image.color = Color.Lerp(buttonExitRateColor, buttonExitRateTargetColor, elapsedTime / movementTime);
            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        _rateTheGameBackground.color = rateTargetColor;
        _buttonRateGame.image.color = buttonRateTargetColor;
        _exitRateTheGameScreen.image.color = buttonExitRateTargetColor;
        if (!fadeIn)
        {
            Destroy(gameObject);
        }

        yield return Timing.WaitForOneFrame;
    }

    public void FadeOutAndDestroy()
    {
        if (_alreadyDestroying)
        {
            return;
        }
        // Set before the fade starts, so later calls return at once and do not restart the
        // fade-out.
        _alreadyDestroying = true;

        Timing.KillCoroutines(FADE_ANIMATION);
        Timing.RunCoroutine(IEFade(false), FADE_ANIMATION);
    }

    protected void Start()
    {
        _alreadyDestroying = false;
        Timing.RunCoroutine(IEFade(true), FADE_ANIMATION);
    }
}
