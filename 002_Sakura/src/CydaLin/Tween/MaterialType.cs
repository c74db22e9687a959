namespace CydaLin.Tween
{
    /// <summary>
    /// How will this tween determines the target material(s).
    /// </summary>
    public enum MaterialType
    {
        /// <summary>
        /// This tween will animate a specific material.
        /// </summary>
        Specified,
        /// <summary>
        /// Each material of each renderer will be cloned at <see cref="M:CydaLin.Tween.TweenPlayer.Awake"/>.
        /// </summary>
        RendererUnique,
        /// <summary>
        /// Each material of each renderer will be animated. This mode will create material instances at <see cref="M:CydaLin.Tween.TweenPlayer.Awake"/>.
        /// </summary>
        RendererShared
    }
}
