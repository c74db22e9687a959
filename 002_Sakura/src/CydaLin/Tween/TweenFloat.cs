using CydaLin.Tween.Tweener;
using UnityEngine;

namespace CydaLin.Tween
{
    /// <summary>
    /// Tweens a float value, <see cref="current"/>, from <see cref="from"/> to <see cref="to"/>.
    /// </summary>
    public abstract class TweenFloat : TweenAnimation
    {
        public float from = 0f;
        public float to = 1f;

        private float _recorded;

        /// <summary>
        /// The animated value.
        /// </summary>
        public abstract float current { get; set; }

        public override void OnRecord()
        {
            _recorded = current;
        }

        public override void OnRestore()
        {
            current = _recorded;
        }

        public override void OnTween(float factor)
        {
            current = from + (to - from) * factor;
        }
    }
}
