using UnityEngine;

namespace CydaLin.Paths
{
    /// <summary>
    /// Moves its object along the path while <see cref="move"/> is set, covering the whole path in
    /// <see cref="transitionTime"/> seconds, forward or backward, and stopping at the end.
    /// </summary>
    public class MoveAlongPathWithSpeed : MoveAlongPath
    {
        public bool move;
        public bool moveBackwards;
        /// <summary>
        /// Seconds to cover the whole path; 0 or less jumps to the end.
        /// </summary>
        public float transitionTime = 1f;
        public UpdateMode updateMode = UpdateMode.Update;
        public TimeMode timeMode = TimeMode.Normal;

        /// <summary>
        /// Setting it places the object only while <see cref="move"/> is set.
        /// </summary>
        public override float distance
        {
            get
            {
                return base.distance;
            }
            set
            {
                if (move)
                {
                    base.distance = value;
                }
                else
                {
                    SetDistanceOnly(value);
                }
            }
        }

        private void Update()
        {
            if (updateMode == UpdateMode.Update) Advance();
        }

        private void LateUpdate()
        {
            if (updateMode == UpdateMode.LateUpdate) Advance();
        }

        private void FixedUpdate()
        {
            if (updateMode == UpdateMode.FixedUpdate) Advance();
        }

        private void Advance()
        {
            if (!move || path == null)
            {
                return;
            }

            float total = path.length;
            float end = moveBackwards ? 0f : total;
            float deltaTime = timeMode == TimeMode.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float next = transitionTime <= 0f ? end : Mathf.MoveTowards(distance, end, total / transitionTime * deltaTime);
            base.distance = Mathf.Clamp(next, 0f, total);
        }
    }
}
