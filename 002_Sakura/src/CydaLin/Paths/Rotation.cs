namespace CydaLin.Paths
{
    /// <summary>
    /// How an object moving along a path is oriented.
    /// </summary>
    public enum RotationOrientation
    {
        /// <summary>
        /// The rotation is not changed by the path.
        /// </summary>
        Free,
        /// <summary>
        /// The object faces along the path tangent.
        /// </summary>
        ForwardTangent,
        /// <summary>
        /// The object faces against the path tangent.
        /// </summary>
        BackTangent
    }
    /// <summary>
    /// The space in which a rotation is given.
    /// </summary>
    public enum RotationSpace
    {
        /// <summary>
        /// Relative to the path.
        /// </summary>
        Path,
        /// <summary>
        /// In world space.
        /// </summary>
        World
    }
}
