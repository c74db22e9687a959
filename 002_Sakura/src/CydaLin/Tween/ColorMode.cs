namespace CydaLin.Tween
{
    /// <summary>
    /// How will this tween determine the current value
    /// </summary>
    public enum ColorMode
    {
        /// <summary>
        /// This value will pass from <see cref="F:CydaLin.Tween.TweenClipColor.from"/> to <see cref="F:CydaLin.Tween.TweenClipColor.to"/>.
        /// </summary>
        FromTo,
        /// <summary>
        /// The color properties of this tween.
        /// </summary>
        Gradient
    }
}
