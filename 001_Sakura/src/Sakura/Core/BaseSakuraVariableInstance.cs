using System;

namespace Sakura.Core
{
    /// <summary>
    /// Base class/object responsible from storing Instances of variables from Sakura, which can then be labelled and loaded/saved by a manager.
    /// </summary>
    [Serializable]
    public abstract class BaseSakuraVariableInstance : CustomBaseClass, ICloneable
    {
        /// <summary>
        /// Databases hold instances through this untyped base, and Clone lets them be copied
        /// without knowing the value type.
        /// </summary>
        public abstract object Clone();
    }
}
