using System;
using UnityEngine;

namespace CydaLin
{
    /// <summary>
    /// A rectangle in 2D space
    /// </summary>
    [Serializable]
    public struct Rectangle
    {
        /// <summary>
        /// Width range of this rectangle
        /// </summary>
        public Range x;
        /// <summary>
        /// Length range of this rectangle
        /// </summary>
        public Range y;
    }
    /// <summary>
    /// A cuboid in 3D space
    /// </summary>
    [Serializable]
    public struct Cuboid
    {
        /// <summary>
        /// Width range of this cuboid
        /// </summary>
        public Range x;
        /// <summary>
        /// Height range of this cuboid
        /// </summary>
        public Range y;
        /// <summary>
        /// Length range of this cuboid
        /// </summary>
        public Range z;
    }
}
