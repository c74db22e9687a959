namespace CydaLin.Paths
{
    /// <summary>
    ///団 How an object moving along a path is oriented.
    /// </summary>
    public enum RotationOrientation
    {
        /// <summary>
        ///団 The rotation is not changed by the path.
        /// </summary>
        Free,
        /// <summary>
        ///団 The object faces along the path tangent.
        /// </summary>
        ForwardTangent,
        /// <summary>
        ///団 The object faces against the path tangent.
        /// </summary>
        BackTangent
    }
    /// <summary>
    ///団 The space in which a rotation is given.
    /// </summary>
    public enum RotationSpace
    {
        /// <summary>
        ///団 Relative to the path.
        /// </summary>
        Path,
        /// <summary>
        ///団 In world space.
        /// </summary>
        World
    }
}
