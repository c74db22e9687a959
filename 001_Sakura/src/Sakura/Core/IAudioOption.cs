namespace Sakura.Core
{
    /// <summary>
    /// Volume and mute state of one audio channel.
    /// </summary>
    public interface IAudioOption
    {
        #region Variable Accessors

        /// <summary>
        /// Linear volume of the channel, between 0 and 1.
        /// </summary>
        SakuraFloat Volume { get; set; }

        /// <summary>
        /// Whether the channel is muted.
        /// </summary>
        SakuraBool IsMute { get; set; }

        #endregion
    }
}
