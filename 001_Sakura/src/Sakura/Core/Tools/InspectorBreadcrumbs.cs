namespace Sakura.Core.Tools
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Keeps the inspector selection history so it can be navigated back and forward.
    /// </summary>
    public class InspectorBreadcrumbs : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// The field is public, so Unity still serializes it while hiding it from the inspector.
        /// </summary>
        [HideInInspector]
        public int DataVersion;

        public ObjectReference CurrentSelection;
        /// <summary>
        /// The history lists are created at field initialization, so they are never null on a new
        /// component. Saved data replaces them on load.
        /// </summary>
        public List<ObjectReference> Back = new List<ObjectReference>();
        public List<ObjectReference> Forward = new List<ObjectReference>();

        #endregion
    }

    /// <summary>
    /// A stored selection together with the camera state at the time it was selected.
    /// </summary>
    [System.Serializable]
    public class ObjectReference
    {
        #region Fields

        [SerializeField]
        public Object OReference;

        [SerializeField]
        public ObjectType OType;

        [SerializeField]
        public Vector3 CPosition;

        [SerializeField]
        public Quaternion CRotation;

        [SerializeField]
        public float CSize;

        [SerializeField]
        public bool COrtho;

        #endregion
    }
}
