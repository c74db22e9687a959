using System;

namespace Sakura.Core
{
    /// <summary>
    /// Generic implementation of a value which can be stored and retrieved in different occasions. <para/>
    /// Numeric variants, supporting modifying the value to any increments or decreases.
    /// </summary>
    /// <typeparam name="TValueType">The value type encased in the variable.</typeparam>
    /// <typeparam name="TSOValueType">The value type encased in the ScriptableObject associated to the variable.</typeparam>
    [Serializable]
    public class NumericSakuraVariable<TValueType, TSOValueType> : SakuraVariable<TValueType, TSOValueType> where TValueType : IComparable<TValueType>, IEquatable<TValueType> where TSOValueType : NumericSakuraVariableSO<TValueType>
    {

        public NumericSakuraVariable() : base() { }

        #region Overriden Methods
        /// <summary>
        /// Current local value of the variable. <para/>
        /// Encapsulated to perform actions such as freezing values and ensuring updated dictionary when changed. <para/>
        /// In addition to the common operations, implements the clamping to min and max values.
        /// </summary>
        public override TValueType LocalValue
        {
            get
            {
                return base.LocalValue;
            }
            set
            {
                ParameterCheck();
                // Hardcoded variables drop all writes silently, before subscribing or saving.
                if (_sakuraVariableSOReference.isHardcoded)
                    return;

                // Has to run before the write so the instance reference exists.
                AttemptToSubscribeToEventsAndInitialize();
                // Clamps only when the range flag is on. With a range of 0 to 10, writing 12
                // stores 10, and a frozen instance still ignores the write.
                _valueReference.InstanceValue = _sakuraVariableSOReference.hasValidRangeValues ? _sakuraVariableSOReference.Clamp(value) : value;
                // The save runs even when the instance skipped the value because it was frozen or
                // unchanged.
                SaveIfNeeded();
            }
        }
        #endregion // Overriden Methods
    }
}
