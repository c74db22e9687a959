using Sakura.Core.Tools;
using System;
using UnityEngine;

namespace Sakura.Core
{
    /// <summary>
    /// Custom event arguments for when a variable's value changes.
    /// </summary>
    public class ValueChangedEventArgs<TValue> : EventArgs where TValue : IComparable<TValue>, IEquatable<TValue>
    {
        /// <summary>
        /// The value after the change. Only the InstanceValue setter raises the event, and only
        /// after the field is already stored.
        /// </summary>
        public TValue newValue;

        public ValueChangedEventArgs() : base()
        {
            this.newValue = default;
        }

        public ValueChangedEventArgs(TValue newValue) : this()
        {
            this.newValue = newValue;
        }
    }


    /// <summary>
    /// Generic implementation of a value which can be stored and retrieved in different occasions.
    /// </summary>
    /// <typeparam name="TValue">The value type encased in the variable.</typeparam>
    [Serializable]
    public class SakuraVariableInstance<TValue> : BaseSakuraVariableInstance where TValue : IComparable<TValue>, IEquatable<TValue>
    {
        private TValue _instanceValue;
        /// <summary>
        /// Copies the asset's initial value and initial frozen state. Later changes to the asset do
        /// not reach this instance.
        /// </summary>
        public SakuraVariableInstance(SakuraVariableSO<TValue> baseSO) : base()
        {
            _instanceValue = baseSO.initialValue;
            IsInstanceValueFrozen = baseSO.initialFrozenValue;
        }

        public SakuraVariableInstance(TValue instanceValue, bool isInstanceValueFrozen) : base()
        {
            _instanceValue = instanceValue;
            IsInstanceValueFrozen = isInstanceValueFrozen;
        }

        public SakuraVariableInstance(TValue instanceValue) : this(instanceValue, false) { }

        /// <summary>
        /// The frozen state defaults to false, so instances made without an asset are always
        /// writable.
        /// </summary>
        public SakuraVariableInstance() : this(default, false) { }

        /// <summary>
        /// Event to register to, aimed to observe changes in the instance.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<TValue>> ValueHasChanged;

        /// <summary>
        /// Indicates whether the value for the instance has changed.
        /// </summary>
        private void OnValueChanged(TValue newValue)
        {
            // The null-conditional skips the call when nobody is subscribed. Handlers run
            // synchronously inside the setter.
            ValueHasChanged?.Invoke(this, new ValueChangedEventArgs<TValue>(newValue));
        }

        /// <summary>
        /// LocalValue stored in the instance. 
        /// </summary>
        public TValue InstanceValue
        {
            get
            {
                return _instanceValue;
            }
            set
            {
                // A frozen instance ignores writes silently. Writing an equal value raises no
                // event. A null string here throws NullReferenceException.
                if (IsInstanceValueFrozen || value.Equals(_instanceValue))
                    return;

                _instanceValue = value;
                // The field is assigned before the event fires, so handlers reading InstanceValue
                // see the new value.
                OnValueChanged(value);
            }
        }

        /// <summary>
        /// Indicates whether or not the value of the variable can be modified when called.
        /// </summary>
        public bool IsInstanceValueFrozen { get; set; }

        /// <summary>
        /// A string contaning the current local value and frozen value in a way that can be easily identifiable.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "[Current LocalValue: " + _instanceValue + ", Frozen LocalValue: " + IsInstanceValueFrozen + "]";
        }

        /// <summary>
        /// Memberwise-clones this instance.
        /// </summary>
        public override object Clone()
        {
            // Shallow copy. The clone shares reference-type values and also carries over the
            // ValueHasChanged subscribers.
            return MemberwiseClone();
        }
    }
}
