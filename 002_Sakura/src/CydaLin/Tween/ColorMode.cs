namespace CydaLin.Tween
{
    /// <summary>
    ///団 How will this tween determine the current value
    /// </summary>
    public enum ColorMode
    {
        /// <summary>
        ///団 This value will pass from <see cref="F:CydaLin.Tween.TweenClipColor.from"/> to <see cref="F:CydaLin.Tween.TweenClipColor.to"/>.
        /// </summary>
        FromTo,
        /// <summary>
        ///団 The color properties of this tween.
        /// </summary>
        Gradient
    }
}
