using System;
using Random = UnityEngine.Random;

namespace Sakura.Core.Tools
{
    /// <summary>
    /// <para>Simple class to store two float variables as if it were just one.</para>
    /// </summary>
    /// <example>
    /// <para>Usage:</para>
    /// <para></para>
    /// <para>RangedFloat floatRange = new RangedFloat(30f, 50f);</para>
    /// <para>Debug.Log(floatRange.min) // outputs "30"</para>
    /// <para>Debug.Log(floatRange.max) // outputs "50"</para>
    /// </example>
    [Serializable]
    public class RangedFloat
    {
        #region Public Variables

        public float min;
        public float max;

        // user default values
        public RangedFloat()
        {
            // The parameterless constructor gives the 0 to 1 range.
            Init();
        }

        public RangedFloat(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        #endregion

        public void Init()
        {
            min = 0f;
            max = 1f;
        }

        /// <summary>
        /// The float overload of Random.Range includes both ends, so 30 and 50 can yield any value
        /// from 30 to 50.
        /// </summary>
        public float GetRandomValue()
        {
            return Random.Range(min, max);
        }

        public override string ToString()
        {
            return "[Class: " + typeof(RangedFloat).Name + ", Min: " + min + ", Max: " + max + "]";
        }

        #region Conversion

        /// <summary>
        /// Every conversion draws a fresh value, so two reads of the same object can differ; a null
        /// reference throws.
        /// </summary>
        public static implicit operator float(RangedFloat someRangedFloat)
        {
            return someRangedFloat.GetRandomValue();
        }

        #endregion
    }

}
