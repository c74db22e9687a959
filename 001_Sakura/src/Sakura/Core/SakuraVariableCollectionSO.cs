/*
 * Holds a named, described group of variable assets that share one persistence type, edited in the
 * Unity inspector. Each time the asset is enabled, Init fills in defaults, but only while the
 * group name is still empty, so values set later survive reloads. CheckPersistence and
 * CheckContainingCollection validate the group. Each returns false with a message on the first
 * problem it finds and true with a confirmation message otherwise. Neither check changes any
 * field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sakura.Core
{
    /// <summary>
    /// Use for Editor-Only purpose
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "__ Please Initialize Variable By Clicking On The Button In The Inspector.",
                     menuName = "Variable/Collection",
                     order = 1)]
    public class SakuraVariableCollectionSO : CustomScriptableObject
    {
        #region Unity Editor Fields
        /// <summary>
        /// For CheckPersistence to pass, every item's persistenceType must equal this value, and
        /// Undefined always fails the check.
        /// </summary>
        [Space(15)]
        public BaseSakuraVariableSO.EVariablePersistenceType groupPersistenceType;
        [HideInInspector] 
        public bool hasBeenInitialized;
        [Space(10)]
        public string groupName = string.Empty;
        [TextArea(10, 15)]
        public string groupDescription = string.Empty;
        #endregion
        #region Instance Fields
        [HideInInspector] 
        public List<BaseSakuraVariableSO> collectionItems = new List<BaseSakuraVariableSO>();
        #endregion

        /// <summary>
        /// Puts the base toggle in the inspector's context menu. The false argument makes it a menu
        /// item rather than a validator, and 1 sets its priority.
        /// </summary>
        [ContextMenu("Toggle -- Freeze Current Values", false,1)]
        protected override void ToggleFreezeCurrentValues()
        {
            base.ToggleFreezeCurrentValues();
        }

        /// <summary>
        /// Context-menu action that restores the same defaults as Init, but always. It swaps the
        /// item list for a new empty one and leaves hasBeenInitialized untouched.
        /// </summary>
        [ContextMenu("Reset Values")]
        protected virtual void ResetValues()
        {
            groupName = "Unspecified";
            groupDescription = CommonlyUsedStrings.ScriptableObjectDescription;
            groupPersistenceType = BaseSakuraVariableSO.EVariablePersistenceType.Undefined;
            collectionItems = new List<BaseSakuraVariableSO>();
        }

        /// <summary>
        /// Applies defaults only when groupName equals string.Empty; any other value, null
        /// included, returns right after the base call. Example: a new asset has an empty name, so
        /// it becomes "Unspecified", and on the next enable the name is no longer empty, so the
        /// stored items are kept.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            if (!string.Equals(groupName, string.Empty))
            {
                return;
            }

            groupName = "Unspecified";
            groupDescription = CommonlyUsedStrings.ScriptableObjectDescription;
            groupPersistenceType = BaseSakuraVariableSO.EVariablePersistenceType.Undefined;
            collectionItems = new List<BaseSakuraVariableSO>();
            hasBeenInitialized = false;
        }

        /// <summary>
        /// Runs Init every time Unity enables the asset, for example when it is loaded.
        /// </summary>
        void OnEnable()
        {
            Init();
        }

        /// <summary>
        /// The checks run in a fixed order, so a group typed Undefined reports that problem even
        /// when its list is also empty.
        /// </summary>
        public bool CheckPersistence(out string message)
        {
            if (groupPersistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Undefined)
            {
                message = "Collection needs to have a different persistence, other than: " + BaseSakuraVariableSO.EVariablePersistenceType.Undefined + ".";
                return false;
            }

            if (collectionItems.Count <= 0)
            {
                message = "Collection CANNOT be empty.";
                return false;
            }

            bool correctPersistence = true;
            BaseSakuraVariableSO soWithWrongPersistence = null;
            try
            {
                // Stops at the first item whose type differs, so only that item is named. Example:
                // a Temporal group holding [Temporal, Persistent, Persistent] reports the second
                // item. A null item throws when its persistenceType is read, which lands in the
                // catch below.
                foreach (var so in collectionItems)
                {
                    if (so.persistenceType != groupPersistenceType)
                    {
                        correctPersistence = false;
                        soWithWrongPersistence = so;
                        break;
                    }
                }

                if (!correctPersistence)
                {
                    if (soWithWrongPersistence != null)
                    {
                        message = "Custom Variable Collection SO - \"" + soWithWrongPersistence.variableName +
                                  "\" is of persistence type: \"" + soWithWrongPersistence.persistenceType +
                                  "\" on a \"" + groupPersistenceType + "\" collection. Please correct.";
                        return false;
                    }
                    else
                    {
                        message = "Custom Variable Collection SO - There are missing references in the \"" + groupName +
                                  "\" collection. Please correct.";
                        return false;
                    }
                }
                else
                {
                    message = "Custom Variable Collection SO - Collection \"" + groupName +
                              "\" 's values are all the correct persistence.";
                    return true;
                }
            }
            catch (NullReferenceException)
            {
                // Reached when an entry in the list is null.
                message = "Custom Variable Collection SO - Collection \"" + groupName +
                          "\" 's has null elements. Please correct.";
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as CheckPersistence, but each item must point back to this
        /// exact collection through containingCollection. Persistence types are not looked at here.
        /// </summary>
        public bool CheckContainingCollection(out string message)
        {
            if (collectionItems.Count <= 0)
            {
                message = "Collection CANNOT be empty.";
                return false;
            }

            bool correctCollection = true;
            BaseSakuraVariableSO soWithoutContainingCollection = null;
            try
            {
                foreach (var so in collectionItems)
                {
                    if (so.containingCollection != this)
                    {
                        correctCollection = false;
                        soWithoutContainingCollection = so;
                        break;
                    }
                }

                if (!correctCollection)
                {
                    if (soWithoutContainingCollection != null)
                    {
                        // The message says whether the item has no collection set or names the
                        // groupName of the other collection it points to.
                        message = "Custom Variable Collection SO - Variable \"" + soWithoutContainingCollection.variableName +
                                  (soWithoutContainingCollection.containingCollection == null ?
                                   "\" doesn't have its collection set "
                                   : "\" has a containing collection value of " + "\"" + soWithoutContainingCollection.containingCollection.groupName + "\"" ) +
                                  " and yet is contained in collection: \"" + groupName + "\". Please correct.";
                        return false;
                    }
                    else
                    {
                        message = "Custom Variable Collection SO - There are missing references in the \"" + groupName +
                                  "\" collection. Please correct.";
                        return false;
                    }
                }
                else
                {
                    message = "Custom Variable Collection SO - Collection \"" + groupName +
                              "\" 's values are all in the correct collection (itself).";
                    return true;
                }
            }
            catch (NullReferenceException)
            {
                message = "Custom Variable Collection SO - Collection \"" + groupName +
                          "\" 's has null elements. Please correct.";
                return false;
            }
        }
    }
}
