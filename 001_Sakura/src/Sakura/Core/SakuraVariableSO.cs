using System;
using UnityEngine;
using System.Security.Policy;
using Sakura.Core.Tools;

namespace Sakura.Core
{
    /// <summary>
    /// Generic implementation of a value which can be stored and retrieved in different occasions.<para/>
    /// Non-numeric variants, without value range support and value clamping.
    /// </summary>
    [Serializable]
    public class SakuraVariableSO<TValueType> : BaseSakuraVariableSO, IEquatable<SakuraVariableSO<TValueType>>, IComparable<SakuraVariableSO<TValueType>> where TValueType : IComparable<TValueType>, IEquatable<TValueType>
    {
        #region Variables

        #region Variable Value Constraints

        /// <summary>
        /// Value the variable starts with when loaded for the first time, unless saved data is found.<para/>
        /// While the value itself would not be saved and updated, this one will be used as starting point for instances using it.
        /// </summary>
        [Header("Variable Value Constraints")]
        [HideInInspector]
        public TValueType initialValue;

        #endregion // Variable Value Constraints

        #endregion // Variables

        #region Cast Operator
        /// <summary>
        /// Returns this value as the type stored in this object.
        /// </summary>
        public static implicit operator TValueType(SakuraVariableSO<TValueType> someSakuraVariable)
        {
            // A null variable throws NullReferenceException here. The cast gives the asset's
            // initial value, not a live instance value.
            return someSakuraVariable.initialValue;
        }
        #endregion // Cast Operator

        /// <summary>
        /// The base constructor already runs Init virtually, so calling it here runs the whole Init
        /// chain a second time on every construction.
        /// </summary>
        public SakuraVariableSO() { Init(); }

        #region Overriden Methods
        #region Unity Editor Commands


        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as non-storable. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        [ContextMenu("Set Template -> Non-Storable", false, 2)]
        protected override void NonStorableTemplate()
        {
            // Overridden only so the ContextMenu attribute shows the command on this type. It adds
            // no behaviour.
            base.NonStorableTemplate();
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as temporal. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        [ContextMenu("Set Template -> Temporal", false, 3)]
        protected override void TemporalTemplate()
        {
            base.TemporalTemplate();
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as persistent. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        [ContextMenu("Set Template -> Persistent", false, 4)]
        protected override void PersistentTemplate()
        {
            base.PersistentTemplate();
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as HardCoded. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        [ContextMenu("Set Template -> HardCoded", false, 5)]
        protected override void HardcodedTemplate()
        {
            base.HardcodedTemplate();
        }

        /// <summary>
        /// Used to reset values in the SO to its neutral state.
        /// </summary>
        [ContextMenu("Reset Values", false, 6)]
        protected override void ResetValues()
        {
            // No extra fields are reset here. initialValue keeps its content through a reset.
            base.ResetValues();
        }

        #endregion // Unity Editor Commands

        /// <summary>
        /// Used to define values that would be stored in private and non-serialized fields.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // For reference types such as string, default is null. The cast operator, ToString and
            // CompareTo then read a null initial value.
            initialValue = default;
        }
        #endregion // Overriden Methods


        #region Overriden Methods

        /// <summary>
        /// A string contaning relevant information about this instance.
        /// </summary>
        /// <returns>A string contaning relevant information about this instance.</returns>
        public override string ToString()
        {
            return "[Name: \"" + variableName +
                "\" | Type: \"" + typeof(TValueType).Name +
                "\" | Containing Collection Name: \"" + (containingCollection != null ? containingCollection.groupName : "Not Set") +
                "\" | Local Value: \"" + initialValue?.ToString() +
                "\" | Persistence Type: \"" + persistenceType.ToString() +
                "\" | Load Type: \"" + loadType.ToString() +
                "\" | Frozen Persistence: \"" + frozenPersistence.ToString() +
                "\" | Initial Frozen Value: \"" + initialFrozenValue.ToString() +
                "\" | Is Hardcoded?: \"" + isHardcoded.ToString() +
                "\" | Is Affected By Player ID?: \"" + isAffectedByPlayerID.ToString() + 
                "\" | ID: \"" + iD.ToString() + 
                "\"]";
        }
        #endregion // Overriden Methods


        #region Interface Implementations

        // IEquatable

        /// <summary>
        /// Checks if both SOs are equal, comparing their IDs.
        /// </summary>
        /// <param name="other">Other SO to check if it is equal to this one.</param>
        /// <returns>A boolean stating if the SOs share the same ID or not.</returns>
        public bool Equals(SakuraVariableSO<TValueType> other)
        {
            // Identity is the GUID, not the value. Passing null throws, and two assets with equal
            // values but different IDs are not equal.
            return iD.Equals(other.iD);
        }

        // IComparable

        public int CompareTo(SakuraVariableSO<TValueType> other)
        {
            // Orders by initial value, so CompareTo can return 0 for assets that Equals calls
            // different. A null asset, and then a null value, comes first.
            if (other == null)
            {
                return 1;
            }
            return System.Collections.Generic.Comparer<TValueType>.Default.Compare(initialValue, other.initialValue);
        }
        #endregion // Interface Implementations
    }
}
