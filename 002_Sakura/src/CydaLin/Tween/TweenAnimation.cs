using UnityEngine;

namespace CydaLin.Tween.Tweener
{
    /// <summary>
    /// One animation played by a <see cref="CydaLin.Tween.TweenPlayer"/>: the player records the
    /// animated state when it wakes, tweens it with a factor from 0 (start) to 1 (end) and can
    /// restore the recorded state. A disabled animation is not tweened.
    /// </summary>
    public abstract class TweenAnimation : MonoBehaviour
    {
        public abstract void OnRecord();

        public abstract void OnRestore();

        public abstract void OnTween(float factor);
    }
}
