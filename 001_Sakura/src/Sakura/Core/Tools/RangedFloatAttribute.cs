using System;
using UnityEngine;

namespace Sakura.Core.Tools
{
    /// <summary>
    /// <para>Range Float class attribute to allow to store two float values in just one variable.</para>
    /// </summary>
    /// <example>
    /// <para>Usage:</para>
    /// <para></para>
    /// <para>RangedFloatAttribute floatRange = new RangedFloatAttribute(30f, 50f);</para>
    /// <para>Debug.Log(floatRange.min) // outputs "30"</para>
    /// <para>Debug.Log(floatRange.max) // outputs "50"</para>
    /// </example>
    [Serializable]
    public class RangedFloatAttribute : UnityEngine.PropertyAttribute
    {
        #region Public Variables

        public readonly float max;
        public readonly float min;

        #endregion

        #region Class Constructor

        /// <summary>
        /// Values are stored as given; nothing checks that min is not above max. The readonly
        /// fields fix them once the attribute is built.
        /// </summary>
        public RangedFloatAttribute(float min, float max)
        {			
            this.min = min; 
            this.max = max;
        }

        #endregion
    }
}
