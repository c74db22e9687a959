/*
 * Animates a pooled ripple sprite. On each spawn it grows the scale from zero toward targetSize
 * and eases the colour toward middleColor, then toward targetColor for the second half of the
 * timer, and then despawns. If OnSpawn comes before Start, the animation starts a frame later
 * through chained coroutines.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

public class TouchRippleAnimation : APooledObject
{
    public Color initialColor, middleColor, targetColor;

    public Vector3 targetSize;

    public float timer;

    private float _remainingTime;

    private SpriteRenderer _spriteRenderer;

    private bool _hasStartPassed = false;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        _hasStartPassed = true;
    }

    public IEnumerator<float> RippleAnimation()
    {
        _remainingTime = timer;

        gameObject.transform.localScale = Vector3.zero;

        Color newColor = initialColor;
        _spriteRenderer.color = newColor;

        float initialTime = _remainingTime;

        // With >= 0, a timer of 0 still runs one frame.
        while (_remainingTime >= 0f)
        {
            // The lerp starts from the current scale, so growth eases out rather than being
            // linear. With timer 1 at 60 fps, each frame closes about 1.7% of the remaining gap.
            gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, targetSize, timer * Time.deltaTime);

            if (_remainingTime <= initialTime / 2f)
            {
                // The second half chases targetColor 2.75 times faster.
                newColor = Color.Lerp(_spriteRenderer.color, targetColor, timer * 2.75f * Time.deltaTime);
            }
            else
            {
                newColor = Color.Lerp(_spriteRenderer.color, middleColor, timer * Time.deltaTime);
            }

            _spriteRenderer.color = newColor;

            _remainingTime -= Time.deltaTime;

            yield return Timing.WaitForOneFrame;
        }

        yield return Timing.WaitForOneFrame;
        Despawn();
    }

    private IEnumerator<float> IEWaitOneFrame()
    {
        yield return Timing.WaitForOneFrame;
    }

    private IEnumerator<float> RippleAnimationWait(CoroutineHandle toWait)
    {
        yield return Timing.WaitUntilDone(toWait);
        Timing.RunCoroutine(RippleAnimation());
    }

    public override void OnSpawn()
    {
        if (_hasStartPassed)
        {
            Timing.RunCoroutine(RippleAnimation());
        }
        else
        {
            // This coroutine only supplies a handle to wait on.
            CoroutineHandle handle = Timing.RunCoroutine(IEWaitOneFrame());
            Timing.RunCoroutine(RippleAnimationWait(handle));
        }
    }

    public override void OnDespawn()
    {
    }
}
