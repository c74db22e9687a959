using System;
using System.Linq;
using UnityEngine;
using Sakura.Core.Tools;

namespace Sakura.Core
{
    /// <summary>
    /// Sakura's Double type associated to a scriptable object.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "__ Please Initialize Variable By Clicking On The Button In The Inspector.", menuName = "Variable/Double", order = 7)]
    public class SakuraDoubleSO : NumericSakuraVariableSO<double>
    {
        #region Overriden Methods


        #region Unity Editor Commands

        /// <summary>
        /// Required to be used separately from the base class since it holds the attribute in the base method.
        /// </summary>
        [ContextMenu("Toggle -- Freeze Current Values", false, 1)]
        protected override void ToggleFreezeCurrentValues()
        {
            // Overridden per type so the menu entry appears. It only flips the flag.
            areValuesFrozen = !areValuesFrozen;
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as non-storable. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        [ContextMenu("Set Template -> Non-Storable", false, 2)]
        protected override void NonStorableTemplate()
        {
            // Non-storable has no range reset at any level, so an existing range survives this
            // template even before initialization.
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
            // This runs right after the numeric base did the same reset, so the range is cleared
            // twice with the same zero values.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = 0D;
                maxAllowedValue = 0D;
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
            // Repeats the base reset under the same guard. 0D equals default(double).
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = 0D;
                maxAllowedValue = 0D;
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
            // Same duplicate reset. Once initialized, only isHardcoded changes.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = 0D;
                maxAllowedValue = 0D;
            }
        }

        /// <summary>
        /// Used to reset values in the SO to its neutral state.
        /// </summary>
        [ContextMenu("Reset Values", false, 6)]
        protected override void ResetValues()
        {
            base.ResetValues();
            // Runs after the numeric ResetValues has already cleared the range under the same
            // guard.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = 0D;
                maxAllowedValue = 0D;
            }
        }
        #endregion // Unity Editor Commands
        #endregion // Overriden Methods
    }
}
