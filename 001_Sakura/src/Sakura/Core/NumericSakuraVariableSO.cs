using System;
using System.Linq;
using UnityEngine;
using System.Security.Policy;
using Sakura.Core.Tools;

namespace Sakura.Core
{
    /// <summary>
    /// Generic implementation of a value which can be stored and retrieved in different occasions. <para/>
    /// Numeric variants, supporting value range and value clamping.
    /// </summary>
    /// <typeparam name="TValueType">The value type encased in the variable.</typeparam>
    public class NumericSakuraVariableSO<TValueType> : SakuraVariableSO<TValueType> where TValueType : IComparable<TValueType>, IEquatable<TValueType>
    {
        #region Variables

        #region Variable Value Constraints

        /// <summary>
        /// Used internally to identify whether the range of the value type is meant to have boundaries.
        /// </summary>
        [HideInInspector]
        public bool hasValidRangeValues;

        /// <summary>
        /// Minimum value that can be allowed into the storable variable (provided the range is valid).
        /// </summary>
        [HideInInspector]
        public TValueType minAllowedValue;

        /// <summary>
        /// Maximum value that can be allowed into the storable variable (provided the range is valid).
        /// </summary>
        [HideInInspector]
        public TValueType maxAllowedValue;

        #endregion // Variable Value Constraints
        #endregion // Variables

        /// <summary>
        /// The base constructor already runs the whole Init chain, including this class's range
        /// reset.
        /// </summary>
        public NumericSakuraVariableSO() { }

        /// <summary>
        /// Returns a value from a value range, clamping any out of bounds value.
        /// </summary>
        public TValueType Clamp(TValueType currentValue)
        {
            // Checks against the minimum first. If min is greater than max, a value below min
            // returns min even though min is above max.
            if (currentValue.CompareTo(minAllowedValue) < 0)
                return minAllowedValue;
            // With min 0 and max 10, an input of 15 returns 10, -3 returns 0 and 7 returns 7. The
            // bounds are used even when the range flag is off, so callers check
            // hasValidRangeValues first.
            if (currentValue.CompareTo(maxAllowedValue) > 0)
                return maxAllowedValue;
            return currentValue;
        }

        #region Overriden Methods
        #region Unity Editor Commands

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as temporal. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        [ContextMenu("Set Template -> Temporal", false, 3)]
        protected override void TemporalTemplate()
        {
            base.TemporalTemplate();
            // Applied only before initialization, so the template never wipes a range set up on a
            // live asset.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = default;
                maxAllowedValue = default;
            }
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as persistent. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        [ContextMenu("Set Template -> Persistent", false, 4)]
        protected override void PersistentTemplate()
        {
            base.PersistentTemplate();
            // Same guard as the temporal template. Once the asset is initialized, the range
            // survives a template change.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = default;
                maxAllowedValue = default;
            }
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as HardCoded. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        [ContextMenu("Set Template -> HardCoded", false, 5)]
        protected override void HardcodedTemplate()
        {
            base.HardcodedTemplate();
            // The hardcoded template also clears the range only before initialization. After that
            // only isHardcoded changes.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = default;
                maxAllowedValue = default;
            }
        }

        /// <summary>
        /// Used to reset values in the SO to its neutral state.
        /// </summary>
        [ContextMenu("Reset Values", false, 6)]
        protected override void ResetValues()
        {
            base.ResetValues();
            // Runs after the base reset, so the ID and the persistence fields are handled first
            // and the range is cleared under the same guard.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = default;
                maxAllowedValue = default;
            }
        }

        #endregion // Unity Editor Commands

        /// <summary>
        /// Used to define values that would be stored in private and non-serialized fields.
        /// </summary>
        protected override void Init()
        {
            // The base Init already cleared initialValue, so setting it again here changes
            // nothing. All range fields start at default, which means no range.
            base.Init();
            initialValue = default;
            hasValidRangeValues = false;
            minAllowedValue = default;
            maxAllowedValue = default;
        }
        #endregion // Overriden Methods

        /// <summary>
        /// A string contaning relevant information about this instance.
        /// </summary>
        /// <returns>A string contaning relevant information about this instance.</returns>
        public override string ToString()
        {
            // Same layout as the non-numeric ToString, plus the range segment. When the range is
            // off it reads "Any Value Is Allowed" whatever the stored bounds hold.
            return "[Name: \"" + variableName +
                "\" | Type: \"" + typeof(TValueType).Name +
                "\" | Containing Collection Name: \"" + (containingCollection != null ? containingCollection.groupName : "Not Set") +
                "\" | Local Value: \"" + initialValue.ToString() +
                "\" | Allowed Value Range: \"" + (hasValidRangeValues ? "(Min: " + minAllowedValue + " - Max: " + maxAllowedValue + ")" : "Any Value Is Allowed") +
                "\" | Persistence Type: \"" + persistenceType.ToString() +
                "\" | Load Type: \"" + loadType.ToString() +
                "\" | Frozen Persistence: \"" + frozenPersistence.ToString() +
                "\" | Initial Frozen Value: \"" + initialFrozenValue.ToString() +
                "\" | Is Hardcoded?: \"" + isHardcoded.ToString() +
                "\" | Is Affected By Player ID?: \"" + isAffectedByPlayerID.ToString() + 
                "\" | ID: \"" + iD.ToString() +
                "\"]";
        }
    }
}
