/*
 * Formats a count of seconds as hours:minutes:seconds, with hours padded to at least two digits
 * and not wrapping at 24.
 */
namespace Sakura.Core
{
    public static class IntExtension
    {
        public static string ConvertToTimeString(this int thisInt)
        {
            System.TimeSpan t = System.TimeSpan.FromSeconds(thisInt);

            int hours = DoubleExtension.ToInt(System.Math.Truncate(t.TotalHours));

            // 90061 seconds gives 25 total hours, 1 minute and 1 second, so "25:01:01"; 3661
            // seconds gives "01:01:01".
            return string.Format("{0}:{1:D2}:{2:D2}", 
                hours > 9 ? hours.ToString() : "0".GetStringWithAppend(hours.ToString()), t.Minutes,                       t.Seconds);
        }
    }
}
