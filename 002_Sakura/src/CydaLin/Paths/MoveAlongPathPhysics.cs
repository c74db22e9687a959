using UnityEngine;

namespace CydaLin.Paths
{
    /// <summary>
    /// Moves its object along the path as a body pushed by <see cref="force"/>: only the part of
    /// the force along the path accelerates it, and it stops dead at either end.
    /// </summary>
    public class MoveAlongPathPhysics : MoveAlongPath
    {
        /// <summary>
        /// World force applied this frame (for example gravity plus a drag toward the cursor).
        /// </summary>
        public Vector3 force;

        /// <summary>
        /// Fraction of the speed lost per second.
        /// </summary>
        private const float DAMPING = 0.1f;

        /// <summary>
        /// Current speed along the path (negative toward the start).
        /// </summary>
        private float speed;

        private void Update()
        {
            if (path == null)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            float total = path.length;
            speed += Vector3.Dot(force, path.GetTangentAtDistance(distance)) * deltaTime;
            speed *= Mathf.Clamp01(1f - DAMPING * deltaTime);
            float next = distance + speed * deltaTime;
            if (next <= 0f || next >= total)
            {
                speed = 0f;
            }
            distance = Mathf.Clamp(next, 0f, total);
        }
    }
}
