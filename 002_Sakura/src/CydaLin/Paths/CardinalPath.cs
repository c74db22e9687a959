using UnityEngine;

namespace CydaLin.Paths
{
    /// <summary>
    /// A cardinal spline that passes through every node; a tension of 0 is a Catmull-Rom spline,
    /// 1 gives straight lines between the nodes.
    /// </summary>
    public class CardinalPath : BasePath
    {
        [Range(0f, 1f)]
        public float tension = 0f;

        protected override int SegmentCount
        {
            get
            {
                return Mathf.Max(points.Count - 1, 0);
            }
        }

        /// <summary>
        /// Replaces the nodes (local space).
        /// </summary>
        public void SetNodes(Vector3[] nodes)
        {
            SetLocalPoints(nodes);
        }

        /// <summary>
        /// Cubic Hermite curve between two nodes with the cardinal tangents; the end nodes are
        /// repeated to give the first and last tangents.
        /// </summary>
        protected override Vector3 Evaluate(int segment, float t)
        {
            Vector3 p0 = points[Mathf.Max(segment - 1, 0)];
            Vector3 p1 = points[segment];
            Vector3 p2 = points[segment + 1];
            Vector3 p3 = points[Mathf.Min(segment + 2, points.Count - 1)];
            float s = (1f - tension) * 0.5f;
            Vector3 m1 = (p2 - p0) * s;
            Vector3 m2 = (p3 - p1) * s;
            float t2 = t * t;
            float t3 = t2 * t;
            return p1 * (2f * t3 - 3f * t2 + 1f) + m1 * (t3 - 2f * t2 + t) + p2 * (-2f * t3 + 3f * t2) + m2 * (t3 - t2);
        }
    }
}
