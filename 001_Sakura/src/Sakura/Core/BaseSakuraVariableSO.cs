using Sakura.Core.Tools;
using System;
using System.Linq;
using UnityEngine;

namespace Sakura.Core
{
    /// <summary>
    /// Base for every variable asset. Subclasses add the typed initial value, and the numeric ones
    /// add a range. The templates and resets here set only the shared persistence, load and freeze
    /// fields.
    /// </summary>
    [Serializable]
    public abstract class BaseSakuraVariableSO : CustomScriptableObject
    {
        #region Variables
        #region Variable Information

        /// <summary>
        /// ID that gets declared after creating the SO, using the GUID. (Pressumably unique.)
        /// </summary>
        [Header("Variable Information")]
        [Tooltip("ID that gets declared after creating the SO, using the GUID. (Pressumably unique.)")]
        [Tools.ReadOnly]
        [HideInInspector]
        public string iD = string.Empty;

        /// <summary>
        /// Variable identifiable name; Preferrable an abbreviation of the description.
        /// </summary>
        [Tooltip("Variable identifiable name; Preferrable an abbreviation of the description.")]
        [HideInInspector]
        public string variableName = string.Empty;

        /// <summary>
        /// Stores relevant information to understand use of variable.
        /// </summary>
        [TextArea(10, 15)]
        [Tooltip("Stores relevant information to understand use of variable.")]
        [HideInInspector]
        public string description = string.Empty;

        /// <summary>
        /// If enabled, different instances of this value will be saved as different values. <para/>
        /// Turn off if there are some things that should be carried over regardless of save files. (i.e. Unlocked new title screen.)
        /// </summary>
        [HideInInspector]
        [Tooltip("If enabled, different instances of this value will be saved as different values.\n\n" +
                "Turn off if there are some things that should be carried over regardless of save files. (i.e. Unlocked new title screen.)")]
        public bool isAffectedByPlayerID = true;

        #region Unity Editor Variables

        /// <summary>
        /// Points to the collection the variable belongs to, currently limited to one to force good collection planning and to avoid duplicates.
        /// </summary>
        [HideInInspector]
        [Space(10f)]
        [Tooltip("Points to the collection the variable belongs to, currently limited to one to force good collection planning and to avoid duplicates.")]
        public SakuraVariableCollectionSO containingCollection = null;

        #endregion // Unity Editor Variables
        #endregion // Variable Information

        #region Variable Persistence and Loading


        #region Persistence

        /// <summary>
        /// Decides actions to take when overwriting the local value.<para/>
        /// Temporal: <para/>
        /// When modified, its value is updated in the temporal dictionary,
        /// deleted if no temporal save request is made.<para/>
        /// Immediate Persistent: <para/>
        /// When modified, its value is updated in the persistent dictionary, 
        /// immediately sends persistent save request.<para/>
        /// Until Apply Persistent: <para/>
        /// When modified, its value is updated in the persistent dictionary.<para/>
        /// Intended when modyfing information such as game settings, which are usually updated in bunches.
        /// </summary>
        [Header("Variable Persistence and Loading")]
        [HideInInspector]
        [Tooltip("Decides actions to take when overwriting the local value.\n\n" +
            "Temporal:\n" +
            "When modified, its value is updated in the temporal dictionary, deleted if no temporal save request is made.\n\n" +
            "Immediate Persistent:\n" +
            "When modified, its value is updated in the persistent dictionary, immediately sends persistent save request.\n\n" +
            "Until Apply Persistent:\n" +
            "When modified, its value is updated in the persistent dictionary.\n" +
            "Intended when modyfing information such as game settings, which are usually updated in bunches.")]
        public EVariablePersistenceType persistenceType;

        /// <summary>
        /// Decides actions to take when attempting to load SO value into local value.<para/>
        /// Used to distinguish between hardcoded (temporal or permanent) and normal variables.<para/>
        /// <para/>
        /// Load Save Data: <para/>
        /// Saved dictionary variable value is loaded, if not in dictionary, a new instance will be added to it.<para/>
        /// Load SO Data: <para/>
        /// Loads the value stored in the scriptable object, ignoring any value stored in the dictionary (if any exists).
        /// </summary>
        [HideInInspector]
        [Tooltip("Decides actions to take when attempting to load SO value into local value.\n" +
                "Used to distinguish between hardcoded (temporal or permanent) and normal variables.\n\n" +
                "Load Save Data:\n" +
                "Saved dictionary variable value is loaded, if not in dictionary, a new instance will be added to it.\n\n" +
                "Load SO Data:\n" +
                "Loads the value stored in the scriptable object, ignoring any value stored in the dictionary (if any exists).")]
        public EVariableLoadType loadType;


        #endregion // Persistence


        #region Value Freezing

        /// <summary>
        /// If enabled, the current frozen property of the variable will be saved. <para/>
        /// 
        /// Else, it will be set back to false before being saved.
        /// </summary>
        [Space(12f)]
        [Tooltip("If enabled, the current frozen property of the variable will be saved.\n\n" +
            "Else, it will be set back to false before being saved.")]
        [HideInInspector]
        public bool frozenPersistence = false;

        /// <summary>
        /// Initial frozen value for the instances of this variable to use. <para/>
        /// 
        /// Useful when needing a value to start frozen when it is the first time it is needed. 
        /// </summary>
        [Tooltip("Initial frozen value for the instances of this variable to use.\n\n" +
            "Useful when needing a value to start frozen when it is the first time it is needed.")]
        [HideInInspector]
        public bool initialFrozenValue;

        #endregion // Value Freezing

        #region Miscellaneous

        /// <summary>
        /// If checked, this value will never be saved in a file and won't be updatable. <para/>
        /// 
        /// Intended to easily locate hardcoded items.
        /// </summary>
        [HideInInspector]
        [Tooltip("If checked, this value will never be saved in a file and won't be updatable.\n\n" +
            "Intended to easily locate hardcoded items.")]
        public bool isHardcoded = false;

        #endregion // Miscellaneous

        #region Internal Check Usage

        /// <summary>
        /// While false, ResetValues and the numeric template overrides may overwrite the ID, the
        /// persistence fields and the range. Once it is true, those calls leave them as they are,
        /// and only the name and description are reset.
        /// </summary>
        [HideInInspector]
        public bool hasBeenInitialized = false;

        #endregion // Internal Check Usage
        #endregion // Variable Persistence and Loading
        #endregion // Variables

        #region Enumerators

        /// <summary>
        /// Decides what actions to take when the value is being saved or loaded from save data.
        /// </summary>
        [Serializable]
        public enum EVariablePersistenceType
        {
            /// <summary>
            /// Kept as the zero value, so a new or unset field reads as Undefined rather than
            /// silently picking a real persistence mode.
            /// </summary>
            Undefined, // Please do not use complete values. Set this to avoid possible problems in the future.
            /// <summary>
            /// Templates set only Temporal, ImmediatePersistent and NonStorable.
            /// UntilApplyPersistent can only be picked by hand.
            /// </summary>
            Temporal,
            ImmediatePersistent,
            UntilApplyPersistent,
            NonStorable
        }


        /// <summary>
        /// Decides what actions to take when the value is attempting to be loaded from save data.
        /// </summary>
        [Serializable]
        public enum EVariableLoadType
        {
            /// <summary>
            /// Zero value, so an unset load rule is detectable. Every template sets LoadSavedValue,
            /// and LoadScriptableObjectInitialValue is only picked by hand.
            /// </summary>
            Undefined, // Please do not use complete values. Set this to avoid possible problems in the future.
            LoadSavedValue,
            LoadScriptableObjectInitialValue
        }

        #endregion // Enumerators

        /// <summary>
        /// Runs each time the object is constructed, including when it is created for
        /// deserialization. Init therefore sees only field initializer values, and Unity then
        /// writes the serialized fields over them.
        /// </summary>
        protected BaseSakuraVariableSO()
        {
            // Init is virtual, so derived overrides run here before the derived constructors' own
            // bodies. Derived fields get their initializer values and nothing else.
            Init(); // Initialize non-serialized values on object instantiation.
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as temporal. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        protected virtual void TemporalTemplate()
        {
            // Temporal variables keep a value per player ID and load the saved value when one
            // exists.
            persistenceType = EVariablePersistenceType.Temporal;
            loadType = EVariableLoadType.LoadSavedValue;
            frozenPersistence = false;
            isHardcoded = false;
            initialFrozenValue = false;
            isAffectedByPlayerID = true;
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as non-storable. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        protected virtual void NonStorableTemplate()
        {
            // Same as the temporal template except for the persistence type, so only the
            // persistence type tells these two apart.
            persistenceType = EVariablePersistenceType.NonStorable;
            loadType = EVariableLoadType.LoadSavedValue;
            frozenPersistence = false;
            isHardcoded = false;
            initialFrozenValue = false;
            isAffectedByPlayerID = true;
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as persistent. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        protected virtual void PersistentTemplate()
        {
            // The persistent template is the only one that turns off isAffectedByPlayerID, so the
            // value is shared across player IDs.
            persistenceType = EVariablePersistenceType.ImmediatePersistent;
            loadType = EVariableLoadType.LoadSavedValue;
            frozenPersistence = false;
            isHardcoded = false;
            initialFrozenValue = false;
            isAffectedByPlayerID = false;
        }

        /// <summary>
        /// Used to set the however the SO wants to be templated when declared as Hardcoded. <para/>
        /// intended to be used to set the initial values, and when pressing the template button.
        /// </summary>
        protected virtual void HardcodedTemplate()
        {
            // Sets only the flag and leaves persistence and load types as they were. Apply another
            // template first if those also need to be set.
            isHardcoded = true;
        }

        /// <summary>
        /// Used to reset values in the SO to its neutral state.
        /// </summary>
        protected virtual void ResetValues()
        {
            // The name and description are reset even after initialization. Only the block below
            // is guarded.
            variableName = "Unspecified";
            description = CommonlyUsedStrings.ScriptableObjectDescription;
            if (hasBeenInitialized == false)
            {
                // An ID that already exists is kept, so resetting an asset never breaks references
                // that store its ID.
                if (iD.Equals(string.Empty))
                    iD = Guid.NewGuid().ToString();
                // Both types go back to Undefined, so a template has to be applied again before
                // the variable has a real rule.
                persistenceType = EVariablePersistenceType.Undefined;
                loadType = EVariableLoadType.Undefined;
                frozenPersistence = false;
                isHardcoded = false;
                initialFrozenValue = false;
                isAffectedByPlayerID = true;
            }
        }

        /// <summary>
        /// Used to define values that would be stored in private and non-serialized fields.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // A new GUID is made only when the ID is empty. Name and description get defaults in
            // that same case, and never overwrite an existing ID.
            if (iD.Equals(string.Empty))
            {
                iD = Guid.NewGuid().ToString();
                variableName = "Unspecified";
                description = CommonlyUsedStrings.ScriptableObjectDescription;
            }

            // The rest is always reset here, including the collection link. Unity deserialization
            // afterwards restores the saved values.
            persistenceType = EVariablePersistenceType.Undefined;
            loadType = EVariableLoadType.Undefined;
            containingCollection = null;
            frozenPersistence = default;
            initialFrozenValue = default;
            isHardcoded = default;
            isAffectedByPlayerID = true;
        }

        /// <summary>
        /// A string contaning relevant information about this instance.
        /// </summary>
        /// <returns>A string contaning relevant information about this instance.</returns>
        public abstract override string ToString();
    }
}
