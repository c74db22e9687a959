using System.Collections.Generic;
using CydaLin.Tween.Tweener;
using UnityEngine;

namespace CydaLin.Tween
{
    /// <summary>
    /// This enum type defines the extra time bahavior of a tween.
    /// </summary>
    public enum PlayMode
    {
        /// <summary>
        /// Play this tween forever until it was stopped by code.
        /// </summary>
        PlayForever = 0,
        /// <summary>
        /// Play this tween until time is greater than <see cref="F:CydaLin.Tween.TweenClip.end"/>.
        /// </summary>
        StopWhenForwardToEnding = 1,
        /// <summary>
        /// Play this tween until time is less than <see cref="F:CydaLin.Tween.TweenClip.begin"/>.
        /// </summary>
        StopWhenBackToBeginning = 2,
        /// <summary>
        /// Boths are true.
        /// </summary>
        BothStop = 3
    }
    /// <summary>
    /// This enum type defines the time bahavior of a tween.
    /// </summary>
    /// <seealso cref="P:CydaLin.Tween.TweenClip.wrapMode"/>
    public enum WrapMode
    {
        /// <summary>
        /// <para>
        /// Clamp time &lt; <b>TweenClip.begin</b> to time = <b>TweenClip.begin</b>.
        /// </para>
        /// <para>
        /// Clamp time &gt; <b>TweenClip.end</b> to time = <b>TweenClip.end</b>.
        /// </para>
        /// </summary>
        Clamp,
        /// <summary>
        /// <para>
        /// Clamp time &lt; <b>TweenClip.begin</b> to time = (<b>TweenClip.end</b> - <b>TweenClip.begin</b>) % time.
        /// </para>
        /// <para>
        /// Clamp time &gt; <b>TweenClip.end</b> to time = time % (<b>TweenClip.end</b> - <b>TweenClip.begin</b>).
        /// </para>
        /// </summary>
        Loop,
        /// <summary>
        /// <para>
        /// Repeat backward and forward between time <b>TweenClip.begin</b> and time <b>TweenClip.end</b>, modulo <b>end * 2</b>.
        /// </para>
        /// </summary>
        PingPong
    }
}

namespace CydaLin.Tween
{
    /// <summary>
    /// Plays its <see cref="Tweener.TweenAnimation"/>s (those listed, else those on its object)
    /// over <see cref="duration"/> seconds while enabled: the time runs at <see cref="speed"/>
    /// (backward when negative), is wrapped by <see cref="wrapMode"/>, and <see cref="playMode"/>
    /// says when the player disables itself.
    /// </summary>
    public class TweenPlayer : MonoBehaviour
    {
        public List<TweenAnimation> animations = new List<TweenAnimation>();
        public float duration = 1f;
        public float speed = 1f;
        public PlayMode playMode = PlayMode.StopWhenForwardToEnding;
        public WrapMode wrapMode = WrapMode.Clamp;
        public TimeMode timeMode = TimeMode.Normal;

        /// <summary>
        /// Seconds played, before wrapping.
        /// </summary>
        public float time;

        /// <summary>
        /// Each animation records its state at Awake.
        /// </summary>
        private void Awake()
        {
            if (animations.Count == 0)
            {
                animations.AddRange(GetComponents<TweenAnimation>());
            }
            foreach (TweenAnimation animation in animations)
            {
                animation.OnRecord();
            }
        }

        /// <summary>
        /// Puts every animation back in its recorded state.
        /// </summary>
        public void Restore()
        {
            foreach (TweenAnimation animation in animations)
            {
                animation.OnRestore();
            }
        }

        private void Update()
        {
            time += speed * (timeMode == TimeMode.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime);

            bool stop = false;
            if ((playMode == PlayMode.StopWhenForwardToEnding || playMode == PlayMode.BothStop) && time >= duration)
            {
                time = duration;
                stop = true;
            }
            else if ((playMode == PlayMode.StopWhenBackToBeginning || playMode == PlayMode.BothStop) && time <= 0f)
            {
                time = 0f;
                stop = true;
            }

            float factor = duration > 0f ? Wrap(time) / duration : 1f;
            foreach (TweenAnimation animation in animations)
            {
                if (animation != null && animation.enabled)
                {
                    animation.OnTween(factor);
                }
            }

            if (stop)
            {
                enabled = false;
            }
        }

        /// <summary>
        /// The time within 0..duration as <see cref="wrapMode"/> says.
        /// </summary>
        private float Wrap(float t)
        {
            if (wrapMode == WrapMode.Clamp || duration <= 0f)
            {
                return Mathf.Clamp(t, 0f, duration);
            }

            if (wrapMode == WrapMode.Loop)
            {
                // Exactly at the end of a forward play the last frame is the end, not the start.
                return (t == duration) ? t : t - Mathf.Floor(t / duration) * duration;
            }

            float r = t - Mathf.Floor(t / (2f * duration)) * 2f * duration;
            return duration - Mathf.Abs(r - duration);
        }
    }
}
