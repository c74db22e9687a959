using System;


namespace Sakura.Core
{
    public static class FloatExtension
    {
        /// <summary>
        /// Returns a decimal Value after the number of digits specified is hit.
        /// The returned value is truncated.
        /// </summary>
        /// <returns>The truncate.</returns>
        /// <param name="value">Value.</param>
        /// <param name="digits">Digits.</param>
        public static float Truncate(this float value, int digits)
        {
            // Truncates toward zero: 3.789 with 2 digits gives 3.78, and -3.789 gives -3.78.
            double pow = Math.Pow(10, digits);
            double truncVal = Math.Truncate(pow * value) / pow;
            return (float) truncVal;
        }
    }
}
