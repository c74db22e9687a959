/*
 * Animates a menu icon to a target in two stages: first to the target plus an offset over one
 * duration, then back onto the target over a second duration. IsAnimationPlaying is true from the
 * MoveTo call until the second stage ends. The one-argument MoveTo reloads the offset and both
 * durations from MenuBoardSelection's settings, choosing the top or bottom offset by isTopIcon.
 * The other overload takes these values as arguments.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;

public class ReusuableBoardSelectionMenuElement : Sakura.Core.CustomMonoBehaviour
{
    #region Public Variables
    public bool isTopIcon;
    #endregion

    #region Private Variables
    private bool _isAnimationPlaying;
    private Vector3 _targetPosition;
    private Vector3 _offsetPosition;
    private float _initialMoveTime;
    private float _offsetCorrectionTime;
    #endregion

    #region Properties
    public bool IsAnimationPlaying
    {
        get
        {
            return _isAnimationPlaying;
        }
    }
    #endregion

    void Awake()
    {
        SetDefaultValues();
    }

    private void SetDefaultValues()
    {
        _offsetPosition = isTopIcon ? Sakura.Core.Singleton<MenuBoardSelection>.Instance.settings.topIconsPositionOffset : Sakura.Core.Singleton<MenuBoardSelection>.Instance.settings.bottomIconsPositionOffset;
        _initialMoveTime = Sakura.Core.Singleton<MenuBoardSelection>.Instance.settings.initialMovementTime;
        _offsetCorrectionTime = Sakura.Core.Singleton<MenuBoardSelection>.Instance.settings.offsetCorrectionTime;
    }

    public void MoveTo(Vector3 targetPosition)
    {
        // Reloading here picks up changes to isTopIcon or the settings made since Awake, and
        // replaces any values left by the four-argument overload.
        SetDefaultValues();
        _targetPosition = targetPosition;
        _isAnimationPlaying = true;
        Timing.RunCoroutine(EMove());
    }

    public void MoveTo(Vector3 targetPosition, float initialMoveTime, Vector3 offset, float offsetCorrectionTime)
    {
        _targetPosition = targetPosition;
        _initialMoveTime = initialMoveTime;
        _offsetPosition = offset;
        _offsetCorrectionTime = offsetCorrectionTime;
        _isAnimationPlaying = true;
        Timing.RunCoroutine(EMove());
    }

    private IEnumerator<float> EMove()
    {
        Vector3 currentTarget = _targetPosition;
        currentTarget = currentTarget + _offsetPosition;

        Vector3 startingPos = gameObject.transform.position;
        float elapsedTime = 0f;
        float movementTime = _initialMoveTime;
        // With a zero duration the loop is skipped and the icon jumps straight to this stage's
        // target.
        while (elapsedTime < movementTime)
        {
            gameObject.transform.position = Vector3.Lerp(startingPos, currentTarget, (elapsedTime / movementTime));
            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }
        // Snapping to the exact target closes the small gap left because the last interpolation
        // factor stays below 1.
        gameObject.transform.position = currentTarget;

        elapsedTime = 0f;
        movementTime = _offsetCorrectionTime;
        currentTarget = currentTarget - _offsetPosition;
        startingPos = gameObject.transform.position;
        while (elapsedTime < movementTime)
        {
            gameObject.transform.position = Vector3.Lerp(startingPos, currentTarget, (elapsedTime / movementTime));
            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }
        gameObject.transform.position = currentTarget;

        _isAnimationPlaying = false;
    }
}
