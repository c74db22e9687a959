namespace CydaLin.Tween
{
    /// <summary>
    ///団 This enum type defines the extra time bahavior of a tween.
    /// </summary>
    public enum PlayMode
    {
        /// <summary>
        ///団 Play this tween forever until it was stopped by code.
        /// </summary>
        PlayForever = 0,
        /// <summary>
        ///団 Play this tween until time is greater than <see cref="F:CydaLin.Tween.TweenClip.end"/>.
        /// </summary>
        StopWhenForwardToEnding = 1,
        /// <summary>
        ///団 Play this tween until time is less than <see cref="F:CydaLin.Tween.TweenClip.begin"/>.
        /// </summary>
        StopWhenBackToBeginning = 2,
        /// <summary>
        ///団 Boths are true.
        /// </summary>
        BothStop = 3
    }
    /// <summary>
    ///団 This enum type defines the time bahavior of a tween.
    /// </summary>
    /// <seealso cref="P:CydaLin.Tween.TweenClip.wrapMode"/>
    public enum WrapMode
    {
        /// <summary>
        /// <para>
        ///団 Clamp time &lt; <b>TweenClip.begin</b> to time = <b>TweenClip.begin</b>.
        /// </para>
        /// <para>
        ///団 Clamp time &gt; <b>TweenClip.end</b> to time = <b>TweenClip.end</b>.
        /// </para>
        /// </summary>
        Clamp,
        /// <summary>
        /// <para>
        ///団 Clamp time &lt; <b>TweenClip.begin</b> to time = (<b>TweenClip.end</b> - <b>TweenClip.begin</b>) % time.
        /// </para>
        /// <para>
        ///団 Clamp time &gt; <b>TweenClip.end</b> to time = time % (<b>TweenClip.end</b> - <b>TweenClip.begin</b>).
        /// </para>
        /// </summary>
        Loop,
        /// <summary>
        /// <para>
        ///団 Repeat backward and forward between time <b>TweenClip.begin</b> and time <b>TweenClip.end</b>, modulo <b>end * 2</b>.
        /// </para>
        /// </summary>
        PingPong
    }
}
