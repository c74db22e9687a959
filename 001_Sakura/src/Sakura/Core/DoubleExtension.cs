/*
 * Converts with Convert.ToInt32, which rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
 */
using System;

namespace Sakura.Core
{
    public static class DoubleExtension
    {
        public static int ToInt(this double value)
        {
            return Convert.ToInt32(value);
        }
    }
}
