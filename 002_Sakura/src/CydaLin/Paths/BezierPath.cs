using UnityEngine;

namespace CydaLin.Paths
{
    /// <summary>
    /// A Bezier path: two points make a line, three a quadratic curve, 3n + 1 points n cubic
    /// curves joined end to end (anchor, control, control, anchor, ...); any other count is a
    /// line through every point.
    /// </summary>
    public class BezierPath : BasePath
    {
        private int Degree
        {
            get
            {
                if (points.Count == 3)
                {
                    return 2;
                }
                return (points.Count > 3 && (points.Count - 1) % 3 == 0) ? 3 : 1;
            }
        }

        protected override int SegmentCount
        {
            get
            {
                return points.Count < 2 ? 0 : (points.Count - 1) / Degree;
            }
        }

        /// <summary>
        /// De Casteljau's construction on the segment's points.
        /// </summary>
        protected override Vector3 Evaluate(int segment, float t)
        {
            int degree = Degree;
            Vector3[] p = new Vector3[degree + 1];
            for (int i = 0; i <= degree; i++)
            {
                p[i] = points[segment * degree + i];
            }
            for (int level = degree; level > 0; level--)
            {
                for (int i = 0; i < level; i++)
                {
                    p[i] = Vector3.Lerp(p[i], p[i + 1], t);
                }
            }
            return p[0];
        }
    }
}
