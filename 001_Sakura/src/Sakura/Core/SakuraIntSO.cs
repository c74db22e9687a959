using System;
using System.Linq;
using UnityEngine;
using Sakura.Core.Tools;

namespace Sakura.Core
{
    /// <summary>
    /// Sakura's Int type associated to a scriptable object.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "__ Please Initialize Variable By Clicking On The Button In The Inspector.", menuName = "Variable/Int", order = 4)]
    public class SakuraIntSO : NumericSakuraVariableSO<int>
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
            // Non-storable never resets the range, so a range set earlier stays.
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
            // Duplicates the numeric base reset, and 0 is default(int). A zero-zero range clamps
            // every value to 0 if the range is later turned on without new bounds.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = 0;
                maxAllowedValue = 0;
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
            // Same duplicate, applied only before initialization.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = 0;
                maxAllowedValue = 0;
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
            // Duplicate reset. After initialization only the hardcoded flag is set.
            if (hasBeenInitialized == false) // Reset existing values for hardcoded types
            {
                hasValidRangeValues = false;
                minAllowedValue = 0;
                maxAllowedValue = 0;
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
                minAllowedValue = 0;
                maxAllowedValue = 0;
            }
        }
        #endregion // Unity Editor Commands
        #endregion // Overriden Methods
    }
}
