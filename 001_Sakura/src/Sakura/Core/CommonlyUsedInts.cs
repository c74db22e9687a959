/*
 * Gives today's local date as an integer built from the day, month and year digits, or 0 if the
 * text fails to parse.
 */
using System;

namespace Sakura.Core
{
    public static class CommonlyUsedInts
    {
        public static int TodayAsInt
        {
            get
            {
                int i;
                // The digits parse as one number, so a leading zero in the day is lost and days 1
                // to 9 give a seven-digit value.
                if (Int32.TryParse(string.Format("{0:ddMMyyyy}", DateTime.Now), out i))
                {
                    return i;
                }
                return 0;
            }
        }
    }
}
