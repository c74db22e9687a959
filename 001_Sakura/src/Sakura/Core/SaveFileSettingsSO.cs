/*
 * Holds save-file naming, layout, auto-save and debug options, which SaveFileSettings reads
 * through its preDefinedSettings field. The debug options are packed as flag bits in debugMaster,
 * overrideRequests and ignoreChanges, and are read with bitwise tests. Examples are
 * UsingDebugFiles here and ShouldSave in SaveFileSettings, which also checks overrideRequests.
 * Init runs from the constructor and from the inspector context menu and restores every option.
 * ResetDebug restores only the debug group.
 */
using Sakura.Core.Tools;

using System.Collections.Generic;
using UnityEngine;

namespace Sakura.Core
{
    [System.Serializable]
    public class SaveFileSettingsSO : CustomScriptableObject
    {
        #region Public Variables

        [Tooltip("When true, the temporal and persistent save files will be divided into two (or more depending on the options below), save files.\n\n(i.e. \"Jalnerix_SaveID_0.sakura\" / \"Jalnerix.sakura\" when true, or \"Temporal_SaveID_0.sakura\" / \"Persistent_SaveID_0.sakura\" when false.)", order = 0)]
        [HideInInspector]
        public bool divideTemporalFromPersistent;

        /// <summary>
        /// If true, every save file will be encrypted.
        /// </summary>
        [Space(10f, order = 1)]
        [Tooltip("If checked, after being saved, save files will be encrypted.", order = 2)]
        [HideInInspector]
        public bool encryptFiles;

        /// <summary>
        /// Also gates ShouldUseDebugSuffixInDatabase: debug names get a database suffix only when
        /// this flag and the UseDebugFiles bit are both set.
        /// </summary>
        [Tooltip("If true, every save file will contain the information of ONLY one variable.\n\nIntended for both security (making it tedious) and smaller file loading.", order = 3)]
        [HideInInspector]
        public bool useOneFilePerVariable;

        /// <summary>
        /// Works with maxPlayerIDNumber and SaveFileSettings.currentPlayerID, which starts at -1
        /// there.
        /// </summary>
        [Space(10f, order = 4)]
        [Tooltip("If true, when maxPlayerIDNumber is greater than 1, each save file will have a suffix of the current save file number.\n\n(i.e. \"Temporal_SaveID_0.sakura\" / \"Temporal_SaveID_0_Debug_0.sakura\" when enabled or \"Temporal.sakura\" / \"Temporal_Debug_0.sakura\" when disabled)", order = 5)]
        [HideInInspector]
        public bool divideSaveFilesByPlayerID;

        /// <summary>
        /// Paired with autoSaveTimer, which holds the interval in seconds; Init leaves auto-save
        /// off with 600 seconds ready.
        /// </summary>
        [Space(10f, order = 1)]
        [Header("Auto-Save Settings", order = 3)]
        [Tooltip("Should the game auto-save itself after a given amount of seconds has passed?", order = 4)]
        [HideInInspector]
        public bool autoSaveEnabled;

        /// <summary>
        /// Bit set of EDebugSettings, where 0 turns every debug option off. A value of 5
        /// (UseDebugFiles | UseIgnoreChanges) makes UsingDebugFiles true and lets
        /// SaveFileSettings.OnAwake load the ignore list. It fails the UseOverrideRequests test, so
        /// ShouldSave stays true.
        /// </summary>
        [Space(10f, order = 1)]
        [Header("Debug Settings", order = 3)]
        [EnumFlags(1)]
        [Tooltip("Determines the debug options that will be used.\nIn the pro skin, a lighter color means that button is pressed.\n\nUse Debug Files:\nSave files for debugging purposes will be used instead of the regular ones.\nUseful when needing to \"dirty\" some save file values for test purposes.\n\nUse Request Override:\n Enables options to ignore save and load requests.\nUseful when wanting to test a scene without \"dirtying\" any values within it or when wanting to start from zero without deleting a save file.\n\nUse Ignore Changes:\nUpdates of certain variables will be ignored as specified.\nUseful when wanting to test one-time events and such often.", order = 4)]
        [HideInInspector]
        public EDebugSettings debugMaster;

        /// <summary>
        /// Which options are going to be ignored when a request for them is submitted.
        /// </summary>
        [Space(7f, order = 5)]
        [EnumFlags(1)]
        [Tooltip("These options will either make the game ignore or approve save and load requests as specified.\n\nIgnore Save Requests:\nIgnores any save request that are made, meaning no data will be overwritten.\nDoesn't matter if it is a debug or normal file, it won't be saved.\n\nIgnore Load Requests:\nIgnores any load request that are made, meaning the scene will always load \"clean\". (Or like a \"new\" save file should.)\nDoesn't matter if it is a debug or normal file, it won't be loaded.", order = 6)]
        [HideInInspector]
        public ERequestsOverride overrideRequests;

        /// <summary>
        /// Which variables types are going to have an update ignore.
        /// </summary>
        [Space(7f, order = 5)]
        [EnumFlags(1)]
        [Tooltip("Options regarding the update ignore of certain save file values.\n\nOnly those variables contained within \"variablesToIgnore\" will have this rule applied.", order = 6)]
        [HideInInspector]
        public EIgnoreChanges ignoreChanges;

        /// <summary>
        /// Index of the debug save file that is being used.
        /// </summary>
        [Tooltip("Suffix to the suffix for save file saving and loading. (i.e. \"Temporal_Debug_0.sakura\")\n\n\"_\" will automatically be added before the number. (So do not make 'Debug File Name Suffix' something like \"_Debug_\")", order = 1)]
        [Range(0f, 20f)]
        [HideInInspector]
        public int currentDebugFile;

        /// <summary>
        /// The initializer values on these name fields are replaced by Init during construction, so
        /// a new instance starts with the names Init assigns.
        /// </summary>
        [Space(10f, order = 1)]
        [Header("Save File Settings", order = 3)]
        [Tooltip("Name that will be given to the save file containing all temporal values.\n\nNormal save file values are stored here.", order = 4)]
        [HideInInspector]
        public string temporalSaveFileName = "Spring";

        [Tooltip("Name that will be given to the save file containing all persistent values.\n\nSettings, one time event flags, and such are stored here.", order = 5)]
        [HideInInspector]
        public string persistentSaveFileName = "Summer";

        [Tooltip("Name that will be given to the save file containing all NON ID-specific persistent values.\n\nUsed for one time events that should be marked on a per-save-file basis.", order = 6)]
        [HideInInspector]
        public string nonIdSpecificPersistentSaveFileName = "Fall";

        [Tooltip("Save file name for when temporal and persistent save files are in the same file", order = 7)]
        [HideInInspector]
        public string saveFileName = "Winter";

        /// <summary>
        /// Works with lastValidSessionSuffix, which marks the kept copy; Init turns this on.
        /// </summary>
        [Space(10f, order = 8)]
        [Tooltip("If true, in case of corrupt save file, the game will attempt to retrieve the last valid file.\n\nSaid file will have the suffix \"_Last_Valid_Session\" at the very end of its name, before the extension.", order = 9)]
        [HideInInspector]
        public bool keepLastValidSessionValues = true;

        [Tooltip("Suffix that will be found on last session values, if saving them is enabled.", order = 1)]
        [HideInInspector]
        public string lastValidSessionSuffix = "_Moonlit";

        /// <summary>
        /// Following the tooltip's example, a value of 5 allows player IDs 0 to 4, so valid IDs run
        /// from 0 to maxPlayerIDNumber - 1; both the initializer and Init use -1.
        /// </summary>
        [Tooltip("Maximum amount of save files that will be allowed to be created.\n\n(i.e. allowing 5 save files will cover the 'Current Save File' range of 0-4)", order = 1)]
        [HideInInspector]
        public int maxPlayerIDNumber = -1;

        /// <summary>
        /// Range only bounds the inspector slider; values assigned from code are not clamped.
        /// </summary>
        [Tooltip("Time in seconds that needs to be waited before the game automatically saves itself.", order = 1)]
        [Range(1f, 3600f)]
        [HideInInspector]
        public float autoSaveTimer = 600f;

        /// <summary>
        /// SaveFileSettings.OnAwake reads this list when the UseIgnoreChanges bit is set. It skips
        /// null entries and adds each iD to a dictionary with Add, so two entries sharing an iD
        /// make that call throw.
        /// </summary>
        [Tooltip("List of variables that will ignore any changes made to them.\n\nIt contains both temporal and persistent.", order = 2)]
        [HideInInspector]
        public List<BaseSakuraVariableSO> variablesToIgnore = new List<BaseSakuraVariableSO>();

        [Space(7f, order = 1)]
        [Header("Debug Files Settings", order = 3)]
        [Tooltip("String that will be added after either 'Temporal Save File Name' or 'Persistent Save File Name' if 'Use Debug Settings' is true.", order = 4)]
        [HideInInspector]
        public string debugFileNameSuffix = "Debug";

        /// <summary>
        /// ResetDebug leaves this text as it is; only Init restores the default note.
        /// </summary>
        [Tooltip("Place intended to write what each of the numbered save file is being used for.", order = 5)]
        [Space(10f, order = 1)]
        [HideInInspector]
        [TextArea(5, 10)]
        public string debugNotes = "Debug File 0: Main Debug Save File";

        #endregion

        #region Constructors

        /// <summary>
        /// Because Init runs here, after the field initializers, the values in Init are the ones a
        /// fresh instance actually holds.
        /// </summary>
        public SaveFileSettingsSO()
        {
            Init();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Determines if this settings object will add a Debug-Suffix to the name of the files on the databasse.
        /// </summary>
        public bool ShouldUseDebugSuffixInDatabase
        {
            get
            {
                // Both conditions must hold. For example, debugMaster set to UseDebugFiles with
                // useOneFilePerVariable false gives false.
                return UsingDebugFiles && useOneFilePerVariable;
            }
        }

        /// <summary>
        /// Determines if the debug save files are being used.
        /// </summary>
        public bool UsingDebugFiles
        {
            get
            {
                // Tests the single UseDebugFiles bit: debugMaster 3 gives 3 & 1 = 1, so true;
                // debugMaster 6 gives 6 & 1 = 0, so false.
                return (debugMaster & EDebugSettings.UseDebugFiles) != 0;
            }
        }

        #endregion

        #region Custom Scriptable Object Init Methods

        /// <summary>
        /// Private, and run through Unity's ContextMenu entry on the asset's inspector. It resets
        /// only the fields Init lists under Debug apart from debugNotes, leaving names, layout and
        /// auto-save untouched.
        /// </summary>
        [ContextMenu("Reset Debug Values (Except Notes)")]
        void ResetDebug()
        {
            debugMaster = 0;
            overrideRequests = 0;
            ignoreChanges = 0;
            debugFileNameSuffix = "Debug";
            currentDebugFile = 0;
            // A new empty list replaces the old one instead of clearing it.
            variablesToIgnore = new List<BaseSakuraVariableSO>();
        }

        /// <summary>
        /// Sends the script object back to default settings.
        /// </summary>
        [ContextMenu("Reset All Values")]
        protected override void Init()
        {
            // The base reset runs first, so the assignments below decide the final values of these
            // fields.
            base.Init();

            // SaveFileSettings
            temporalSaveFileName = "Sakura";
            persistentSaveFileName = "Cherry";
            divideTemporalFromPersistent = false;
            nonIdSpecificPersistentSaveFileName = "Blossom";
            saveFileName = "Hanami";
            useOneFilePerVariable = false;
            keepLastValidSessionValues = true;
            lastValidSessionSuffix = "_Night";
            encryptFiles = false;
            divideSaveFilesByPlayerID = false;
            // -1 matches SaveFileSettings.currentPlayerID's starting value.
            maxPlayerIDNumber = -1;
            autoSaveEnabled = false;
            autoSaveTimer = 600f;

            // Debug
            debugMaster = 0;
            // Zero clears every flag bit, turning off all request overrides and ignore rules.
            overrideRequests = 0;
            ignoreChanges = 0;
            debugFileNameSuffix = "Debug";
            currentDebugFile = 0;
            debugNotes = "Debug File 0: Main Debug Save File";
            variablesToIgnore = new List<BaseSakuraVariableSO>();
        }

        #endregion

        #region Enums

        /// <summary>
        /// Each member is a distinct power of two, so members combine without overlap; 7 means all
        /// three options are on.
        /// </summary>
        [System.Serializable]
        [System.Flags]
        public enum EDebugSettings
        {
            UseDebugFiles = 1,
            UseOverrideRequests = 2,
            UseIgnoreChanges = 4
        }

        /// <summary>
        /// Stored in ignoreChanges; 3 sets both the temporal and the persistent bit.
        /// </summary>
        [System.Serializable]
        [System.Flags]
        public enum EIgnoreChanges
        {
            IgnoreTemporalChanges = 1,
            IgnorePersistentChanges = 2
        }

        /// <summary>
        /// ShouldSave in SaveFileSettings tests IgnoreSaveRequests only when debugMaster has
        /// UseOverrideRequests. With debugMaster 2 and overrideRequests 1, (2 &amp; 2) == 0 and (1
        /// &amp; 1) == 0 are both false, so ShouldSave is false. With debugMaster 0 it is true
        /// whatever overrideRequests holds.
        /// </summary>
        [System.Serializable]
        [System.Flags]
        public enum ERequestsOverride
        {
            IgnoreSaveRequests = 1,
            IgnoreLoadRequests = 2,
            IgnoreDiscardRequests = 4
        }

        #endregion
    }
}
