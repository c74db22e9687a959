using System;
using UnityEngine;

namespace Sakura.Core.Tools
{
    /// <summary>
    /// <para>Range Integer class attribute to allow to store two int values in just one variable.</para>
    /// </summary>
    /// <example>
    /// <para>Usage:</para>
    /// <para></para>
    /// <para>RangedIntAttribute floatRange = new RangedIntAttribute(30, 50);</para>
    /// <para>Debug.Log(floatRange.min) // outputs "30"</para>
    /// <para>Debug.Log(floatRange.max) // outputs "50"</para>
    /// </example>
    [Serializable]
    public class RangedIntAttribute : UnityEngine.PropertyAttribute
    {
        #region Public Variables

        public readonly int max;
        public readonly int min;

        #endregion

        #region Class Constructor

        /// <summary>
        /// Values are stored as given; nothing checks that min is not above max. The readonly
        /// fields fix them once the attribute is built.
        /// </summary>
        public RangedIntAttribute(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        #endregion
    }
}
