using System.Collections.Generic;
using UnityEngine;

namespace CydaLin.Paths
{
    /// <summary>
    /// A curve through points kept in the local space of its object, so it moves with it. It is
    /// walked by distance: <see cref="length"/> and the points at a distance are measured on a
    /// table of samples that is rebuilt whenever the points change.
    /// </summary>
    public abstract class BasePath : MonoBehaviour
    {
        private const int SAMPLES_PER_SEGMENT = 24;

        /// <summary>
        /// The points the curve is built from, in local space.
        /// </summary>
        [SerializeField]
        protected List<Vector3> points = new List<Vector3>();

        private Vector3[] _sampledPoints;
        private readonly List<Vector3> _samples = new List<Vector3>();
        private readonly List<float> _distances = new List<float>();

        /// <summary>
        /// Number of curve segments the points make.
        /// </summary>
        protected abstract int SegmentCount { get; }

        /// <summary>
        /// The local point at t (0..1) along a segment.
        /// </summary>
        protected abstract Vector3 Evaluate(int segment, float t);

        /// <summary>
        /// Length of the curve in local units.
        /// </summary>
        public float length
        {
            get
            {
                Refresh();
                return _distances.Count == 0 ? 0f : _distances[_distances.Count - 1];
            }
        }

        public void SetLocalPoints(params Vector3[] localPoints)
        {
            points = new List<Vector3>(localPoints);
        }

        /// <summary>
        /// Stores world positions as local points of this object.
        /// </summary>
        public void SetWorldPoints(params Vector3[] worldPoints)
        {
            points = new List<Vector3>(worldPoints.Length);
            for (int i = 0; i < worldPoints.Length; i++)
            {
                points.Add(transform.InverseTransformPoint(worldPoints[i]));
            }
        }

        /// <summary>
        /// World position at a distance from the start, clamped to 0..length.
        /// </summary>
        public Vector3 GetPointAtDistance(float distance)
        {
            return transform.TransformPoint(GetLocalPointAtDistance(distance));
        }

        /// <summary>
        /// World direction of the curve at a distance (zero for an empty path).
        /// </summary>
        public Vector3 GetTangentAtDistance(float distance)
        {
            const float delta = 0.01f;
            float total = length;
            float from = Mathf.Clamp(distance - delta, 0f, total);
            float to = Mathf.Clamp(distance + delta, 0f, total);
            Vector3 direction = transform.TransformPoint(GetLocalPointAtDistance(to)) - transform.TransformPoint(GetLocalPointAtDistance(from));
            return direction.normalized;
        }

        private Vector3 GetLocalPointAtDistance(float distance)
        {
            Refresh();
            if (_samples.Count == 0)
            {
                return Vector3.zero;
            }

            int index = _distances.BinarySearch(Mathf.Clamp(distance, 0f, _distances[_distances.Count - 1]));
            if (index >= 0)
            {
                return _samples[index];
            }
            index = ~index;
            float span = _distances[index] - _distances[index - 1];
            return Vector3.Lerp(_samples[index - 1], _samples[index], (distance - _distances[index - 1]) / span);
        }

        /// <summary>
        /// Rebuilds the table of samples and their distances from the start when the points changed.
        /// </summary>
        private void Refresh()
        {
            if (_sampledPoints != null && _sampledPoints.Length == points.Count)
            {
                bool same = true;
                for (int i = 0; i < points.Count && same; i++)
                {
                    same = _sampledPoints[i] == points[i];
                }
                if (same)
                {
                    return;
                }
            }

            _sampledPoints = points.ToArray();
            _samples.Clear();
            _distances.Clear();
            if (points.Count == 0)
            {
                return;
            }

            _samples.Add(points[0]);
            _distances.Add(0f);
            for (int segment = 0; segment < SegmentCount; segment++)
            {
                for (int i = 1; i <= SAMPLES_PER_SEGMENT; i++)
                {
                    Vector3 sample = Evaluate(segment, (float)i / SAMPLES_PER_SEGMENT);
                    float step = Vector3.Distance(_samples[_samples.Count - 1], sample);
                    if (step > 0f)
                    {
                        _samples.Add(sample);
                        _distances.Add(_distances[_distances.Count - 1] + step);
                    }
                }
            }
        }
    }
}
