using System;
using UnityEngine;

namespace CydaLin
{
    /// <summary>
    ///団 A rectangle in 2D space
    /// </summary>
    [Serializable]
    public struct Rectangle
    {
        /// <summary>
        ///団 Width range of this rectangle
        /// </summary>
        public Range x;
        /// <summary>
        ///団 Length range of this rectangle
        /// </summary>
        public Range y;
    }
    /// <summary>
    ///団 A cuboid in 3D space
    /// </summary>
    [Serializable]
    public struct Cuboid
    {
        /// <summary>
        ///団 Width range of this cuboid
        /// </summary>
        public Range x;
        /// <summary>
        ///団 Height range of this cuboid
        /// </summary>
        public Range y;
        /// <summary>
        ///団 Length range of this cuboid
        /// </summary>
        public Range z;
    }
}
