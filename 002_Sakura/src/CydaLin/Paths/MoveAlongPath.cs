using UnityEngine;

namespace CydaLin.Paths
{
    /// <summary>
    /// Places its object on a path at a distance from the path's start.
    /// </summary>
    public class MoveAlongPath : MonoBehaviour
    {
        /// <summary>
        /// The path followed; with none, the object is left where it is.
        /// </summary>
        public BasePath path;

        /// <summary>
        /// Whether the object is turned along the path.
        /// </summary>
        public RotationOrientation rotationOrientation = RotationOrientation.Free;

        [SerializeField]
        private float _distance;

        /// <summary>
        /// Distance from the path's start; setting it places the object at once.
        /// </summary>
        public virtual float distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = value;
                Place();
            }
        }

        /// <summary>
        /// Puts the object at the current distance on the path.
        /// </summary>
        protected void Place()
        {
            if (path == null)
            {
                return;
            }

            transform.position = path.GetPointAtDistance(_distance);
            if (rotationOrientation != RotationOrientation.Free)
            {
                Vector3 tangent = path.GetTangentAtDistance(_distance);
                if (tangent != Vector3.zero)
                {
                    transform.rotation = Quaternion.LookRotation(rotationOrientation == RotationOrientation.ForwardTangent ? tangent : -tangent, Vector3.up);
                }
            }
        }

        /// <summary>
        /// Sets the distance without placing the object.
        /// </summary>
        protected void SetDistanceOnly(float value)
        {
            _distance = value;
        }
    }
}
