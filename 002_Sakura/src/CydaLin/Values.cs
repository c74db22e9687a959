using System;
using UnityEngine;

namespace CydaLin
{
    /// <summary>
    /// The basic value types a <see cref="UnionValue"/> can hold.
    /// </summary>
    public enum BasicValueTypes
    {
        Bool,
        Int,
        Float,
        Vector2,
        Vector3,
        Vector4,
        Color,
        Quaternion
    }

    /// <summary>
    /// A value of one of the <see cref="BasicValueTypes"/>, stored in four floats laid out as a
    /// Vector4 (a bool or an int is kept in x).
    /// </summary>
    [Serializable]
    public struct UnionValue
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }

    /// <summary>
    /// A range of values from min to max.
    /// </summary>
    [Serializable]
    public struct Range
    {
        public float min;
        public float max;
    }

    /// <summary>
    /// Base of CydaLin's scriptable assets that have their own inspector.
    /// </summary>
    public class ScriptableAssetWithEditor : ScriptableObject
    {
    }
}
