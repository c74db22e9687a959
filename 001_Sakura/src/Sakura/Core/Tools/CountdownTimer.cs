using UnityEngine;

namespace Sakura.Core.Tools
{
    public class CountdownTimer : CustomBaseClass
    {
        public enum DeltaTimeType
        {
            DeltaTime,
            UnscaledDeltaTime
        }

        public readonly bool isResetable;

        private float _timeToWait;
        private float _timeRemaining;
        private readonly DeltaTimeType _deltaTimeType;

        /// <summary>
        /// Creates an instance of a countdown timer that can be reset or not.
        /// </summary>
        /// <param name="timeToWait">Default time to wait before finishing the countdown.</param>
        /// <param name="isResetable">If false, it will not reset itself when countdown is finished.</param>
        /// <param name="deltaTimeType">Default use of unity.time.deltatime, optional use of unity.time.deltatimeunscaled. </param>
        public CountdownTimer(float timeToWait, bool isResetable = true, DeltaTimeType deltaTimeType = DeltaTimeType.DeltaTime)
        {
            _timeToWait = timeToWait;
            // Starts full, so the first countdown runs the whole timeToWait.
            _timeRemaining = _timeToWait;
            _deltaTimeType = deltaTimeType;
            this.isResetable = isResetable;
        }

        /// <summary>
        /// Each frame subtract deltatime from the timer and, when the countdown is over, it can reset itself or not.
        /// </summary>
        /// <returns></returns>
        public bool IsCountdownOver()
        {
            return IsCountdownOver(GetDeltaTime());
        }

        /// <summary>
        /// Allows the user to make a countdown in a more customized manner, subtracting as much as he likes from the timer.
        /// </summary>
        /// <param name="decreaseAmount"></param>
        /// <returns></returns>
        public bool IsCountdownOver(float decreaseAmount)
        {
            _timeRemaining -= decreaseAmount;

            // The check is strictly below zero, so landing exactly on zero does not finish. For
            // example, 1 second in 0.5 steps finishes on the third call, not the second.
            if (_timeRemaining < 0)
            {
                if (isResetable)
                {
                    // The overshoot is discarded, so the next cycle always runs the full
                    // timeToWait.
                    _timeRemaining = _timeToWait;
                }

                // A timer that is not resetable stays below zero and keeps returning true while
                // decreases are not negative.
                return true;
            }

            return false;
        }

        public bool IsCountdownOver(float decreaseAmount, float newTimer)
        {
            // The inner call has already reset to the old timeToWait. This overwrites it with
            // newTimer, which also becomes the value for later resets.
            if (IsCountdownOver(decreaseAmount))
            {
                if (isResetable)
                {
                    _timeRemaining = newTimer;
                    _timeToWait = newTimer;
                }

                return true;
            }

            return false;
        }

        private float GetDeltaTime()
        {
            switch (_deltaTimeType)
            {
                case DeltaTimeType.DeltaTime:
                    return Time.deltaTime;

                case DeltaTimeType.UnscaledDeltaTime:
                    return Time.unscaledDeltaTime;

                default:
                    // An enum value cast from outside the two members gives zero, so the timer
                    // never advances.
                    return 0;
            }
        }
    }
}
