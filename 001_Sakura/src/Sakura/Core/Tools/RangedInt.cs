using System;
using Random = UnityEngine.Random;

namespace Sakura.Core.Tools
{
    /// <summary>
    /// <para>Simple class to store two int variables as if it were just one.</para>
    /// </summary>
    /// <example>
    /// <para>Usage:</para>
    /// <para></para>
    /// <para>RangedInt floatRange = new RangedInt(30, 50);</para>
    /// <para>Debug.Log(floatRange.min) // outputs "30"</para>
    /// <para>Debug.Log(floatRange.max) // outputs "50"</para>
    /// </example>
    [Serializable]
    public class RangedInt
    {
        #region Public Variables

        public int min;
        public int max;

        // user default values
        public RangedInt()
        {
            // The parameterless constructor gives the 0 to 1 range.
            Init();
        }

        public RangedInt(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        #endregion

        public void Init()
        {
            min = 0;
            max = 1;
        }

        public int GetRandomValue()
        {
            // The int overload of Random.Range excludes max. With the default 0 and 1 it always
            // returns 0, and with 30 and 50 it returns 30 through 49.
            return Random.Range(min, max);
        }

        public override string ToString()
        {
            return "[Class: " + typeof(RangedInt).Name + ", Min: " + min + ", Max: " + max + "]";
        }

        #region Conversion

        /// <summary>
        /// Every conversion draws a fresh value, so two reads of the same object can differ.
        /// </summary>
        public static implicit operator int(RangedInt someRangedInt)
        {
            return someRangedInt.GetRandomValue();
        }

        #endregion
    }
}
