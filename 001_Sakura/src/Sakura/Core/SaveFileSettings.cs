using UnityEngine;

using Sakura.Core.Tools;

using System.Collections.Generic;

#pragma warning disable 0649

namespace Sakura.Core
{
    /// <summary>
    /// Runtime save settings built on a SaveFileSettingsSO asset. preDefinedSettings must be
    /// assigned before the properties, CheckIfDebugModeIsOn or OnAwake are used, since they read it
    /// without a null check.
    /// </summary>
    [System.Serializable]
    public class SaveFileSettings : ASettings
    {
        #region Public Variables

        /// <summary>
        /// Determines if this settings object is ok to save after request.
        /// </summary>
        public bool ShouldSave
        {
            get
            {
                // False only when both the UseOverrideRequests debug flag and IgnoreSaveRequests
                // are set. E.g. debugMaster 2 with overrideRequests 1 gives false; debugMaster 0
                // gives true whatever overrideRequests holds.
                return (preDefinedSettings.debugMaster & SaveFileSettingsSO.EDebugSettings.UseOverrideRequests) == 0 ||
                    (preDefinedSettings.overrideRequests & SaveFileSettingsSO.ERequestsOverride.IgnoreSaveRequests) == 0;
            }
        }

        /// <summary>
        /// Determines if a debug suffix is added to the names of the files on the database.
        /// </summary>
        public bool ShouldUseDebugSuffixInDatabase
        {
            get
            {
                return preDefinedSettings.ShouldUseDebugSuffixInDatabase;
            }
        }

        /// <summary>
        /// Determines if the debug save files are being used.
        /// </summary>
        public bool UsingDebugFiles
        {
            get
            {
                return preDefinedSettings.UsingDebugFiles;
            }
        }

        /// <summary>
        /// Collection of Pre-Defined save file settings that are "hard-coded" into the settings.
        /// </summary>
        [Tooltip("Collection of Pre-Defined save file settings that are \"hard-coded\" into the settings.", order = 0)]
        public SaveFileSettingsSO preDefinedSettings;

        [Space(10f, order = 1)]
        [Header("Runtime Settings", order = 3)]
        [Tooltip("Index of the save file that will be loaded, it will be added as a suffix. (i.e. \"Temporal_0.sakura\")\n\nWill be ignored if 'Max Save Files' is set to 1 or 'Use Multiple Save Files' is false.\n\nNot changing it from -1 at runtime will cause an error.", order = 4)]
        [ReadOnly]
        public int currentPlayerID = -1;

        #endregion

        #region Private Variables

        /// <summary>
        /// Used as a dictionary for all variables on the ignore list.
        /// </summary>
        Dictionary<string, bool> _ignoreListDictionary = new Dictionary<string, bool>();

        #endregion

        #region Constructors

        public SaveFileSettings()
        {
            Init();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines if a specific variable is supposed to be added to the dictionary.
        /// </summary>
        public bool IsValueInIgnoreDictionary(string iD)
        {
            bool ignoreChanges = false;
            // A missing iD leaves ignoreChanges false, so unknown variables are treated as not
            // ignored. A null iD makes the dictionary throw.
            _ignoreListDictionary.TryGetValue(iD, out ignoreChanges);

            return ignoreChanges;
        }

        #endregion

        #region Init Methods

        /// <summary>
        /// Initializes the variables.
        /// Called by the database when instatianted OR set to null (First Start).
        /// </summary>
        public void Init()
        {
            // Back to -1, the value the tooltip says must be replaced at runtime.
            currentPlayerID = -1;

            // Replaced so that OnAwake can fill it again without meeting keys from an earlier run.
            _ignoreListDictionary = new Dictionary<string, bool>();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Checks if what Pre-Defined settings need to be used.
        /// </summary>
        public override void CheckPreDefinedSettings()
        {
            if (preDefinedSettings == null)
            {
                return;
            }
        }

        /// <summary>
        /// Checks if what the debug mode is set to.
        /// </summary>
        public override void CheckIfDebugModeIsOn()
        {
            if (preDefinedSettings.debugMaster != 0)
            {
                return;
            }
        }

        /// <summary>
        /// Called when its instatiated at awake, after settings are loaded.
        /// </summary>
        public override void OnAwake()
        {
            // The ignore list is built only when UseIgnoreChanges is set. Otherwise the dictionary
            // stays empty and IsValueInIgnoreDictionary always returns false.
            if ((preDefinedSettings.debugMaster & SaveFileSettingsSO.EDebugSettings.UseIgnoreChanges) != 0)
            {
                foreach (BaseSakuraVariableSO variable in preDefinedSettings.variablesToIgnore)
                {
                    if (variable == null)
                    {
                        // Unassigned list slots are skipped.
                        continue;
                    }

                    // Add throws on a repeated iD. Each variable may therefore appear once in
                    // variablesToIgnore, and OnAwake must not run twice without Init in between.
                    _ignoreListDictionary.Add(variable.iD, true);
                }
            }
        }

        public override void OnStart()
        {
        }
        #endregion
    }
}
