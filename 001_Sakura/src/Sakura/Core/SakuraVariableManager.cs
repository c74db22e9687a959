/*
 * Keeps the runtime variable values in memory and moves them to and from XML save files according
 * to the shared save settings. Values live in three dictionaries inside database: temporal,
 * per-player persistent and non-ID persistent. Two more dictionaries sit beside them: a
 * non-storable one that is never written, and a snapshot of the temporal values as last saved or
 * loaded. GetValueInstance returns a value from memory, else from a save file, else a new default,
 * and stores it under GetDatabaseKey. Each group loads at most once until its attempt flag is
 * cleared and then raises its event; Start loads, then schedules the repeating AutoSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sakura.Core
{
    /// <summary>
    /// <see cref="SakuraVariableManager"/>
    /// 
    /// ATTENTION: if toggling "keepLastValidSessionValues" when game is already runing, then please create a new 
    ///            save file, using first: "SaveValues()" and then: "LoadSavedValues()" methods, to correct 
    ///            the saved data naming standard.
    /// </summary>
    public class SakuraVariableManager : Singleton<SakuraVariableManager>
    {
        #region Unity Editor Events And Properties
        [HideInInspector]
        public Database database = new Database();
        #endregion
        // Values that were saved with the last "SaveTemporalValues()" method call.
        private Dictionary<string, BaseSakuraVariableInstance> _lastSavedTemporalDatabase;
        // values that are in memory but can't or don't need to be Saved/Loaded.
        private Dictionary<string, BaseSakuraVariableInstance> _nonStorableDatabase;

        /// <summary>
        /// Set just before a load of that group starts, and cleared by ReloadTemporalValues or
        /// ChangeSaveFile. A group whose file was empty or failed to load therefore still counts as
        /// loaded and is not read again.
        /// </summary>
        bool _alreadyAttemptedToLoadTemporalDatabase;
        bool _alreadyAttemptedToLoadPersistentDatabase;
        bool _alreadyAttemptedToLoadNonIDSpecificDatabase;
        /// <summary>
        /// Read through GameSettingsManager.Instance on every access, so changed settings take
        /// effect on the next call.
        /// </summary>
        private SaveFileSettings SaveFileSettings => GameSettingsManager.Instance.saveFileSettings;
        /// <summary>
        /// A group counts as loaded when it has any entry or a load was attempted. Entries created
        /// as defaults by GetValueInstance therefore also block a later file load of that group.
        /// </summary>
        private bool TemporalValuesAreLoaded => database.TemporalDatabase.Count > 0 || _alreadyAttemptedToLoadTemporalDatabase;
        private bool PersistentValuesAreLoaded => database.PersistentDatabase.Count > 0 || _alreadyAttemptedToLoadPersistentDatabase;
        private bool NonIDSpecificPersistentValuesAreLoaded => database.NonIDSpecificPersistentDatabase.Count > 0 || _alreadyAttemptedToLoadNonIDSpecificDatabase;

        /// <summary>
        /// Raised after the matching dictionary has been replaced or cleared, so listeners can
        /// fetch their values again.
        /// </summary>
        public event EventHandler<NewDatabaseIsLoadedEventArgs> NewTemporalDatabaseIsLoaded;
        public event EventHandler<NewDatabaseIsLoadedEventArgs> NewPersistentDatabaseIsLoaded;
        public event EventHandler<NewDatabaseIsLoadedEventArgs> NewNonIDSpecificPersistentDatabaseIsLoaded;
        
        /// <summary>
        /// Creates the dictionaries at construction, so lookups and saves don't see them null
        /// before Start runs.
        /// </summary>
        public SakuraVariableManager()
        {
            Init();
        }

        /// <summary>
        /// Calls to these two methods are left out of builds where UNITY_EDITOR isn't defined.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        void ResetSakuraVariableVisualizerDictionaries() { return; }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        void AddToModifiableDatabase<T>(BaseSakuraVariableSO soReference, BaseSakuraVariableInstance currentValue) where T : IComparable<T>, IEquatable<T> { return; }

        /// <summary>
        /// Throws away unsaved temporal changes by replacing the temporal dictionary with a deep
        /// clone of the snapshot, so later edits don't alter the snapshot. The flag is cleared
        /// first, so an empty snapshot leaves temporal values counted as not loaded.
        /// </summary>
        public void ReloadTemporalValues()
        {
            // a "deep clone" will create a new "CustomVariable" from type "CustomVariableValueType" and assign their values to the clone
            _alreadyAttemptedToLoadTemporalDatabase = false;
            database.TemporalDatabase = GenericDictionaryExtension.GetDeepClone(_lastSavedTemporalDatabase);

            OnNewTemporalDatabaseIsLoaded();
        }

        public void ChangeSaveFile(int playerIDToLoad)
        {
            // All three flags are cleared before the ID is checked, so this happens even for a
            // rejected ID. Each group then counts as loaded only while its dictionary has entries.
            _alreadyAttemptedToLoadTemporalDatabase = false;
            _alreadyAttemptedToLoadPersistentDatabase = false;
            _alreadyAttemptedToLoadNonIDSpecificDatabase = false;

            // Accepts only IDs from 0 to maxPlayerIDNumber - 1, and only when saves are divided by
            // player ID. Example: with maxPlayerIDNumber 3, IDs 0, 1 and 2 pass, while 3 returns
            // here because 2 < 3.
            if (playerIDToLoad is < 0 || !SaveFileSettings.preDefinedSettings.divideSaveFilesByPlayerID || SaveFileSettings.preDefinedSettings.maxPlayerIDNumber - 1 < playerIDToLoad)
            {
                return;
            }

            // Clear Dictionaries
            database.TemporalDatabase.Clear();
            // Non-ID values are shared by every player, so that dictionary is kept. The snapshot
            // and the non-storable values belong to the old player and are cleared.
            _lastSavedTemporalDatabase.Clear();
            _nonStorableDatabase.Clear();
            database.PersistentDatabase.Clear();

            // The new ID changes every suffix from GetSaveFileSuffix, so later lookups read and
            // write the new player's files.
            SaveFileSettings.currentPlayerID = playerIDToLoad;

            // Listeners that fetch again through GetValueInstance then load the new player's
            // values on demand.
            OnNewTemporalDatabaseIsLoaded();
            OnNewPersistentDatabaseIsLoaded();

            // Restarts the autosave interval from now, or starts it if it wasn't running.
            if (SaveFileSettings.preDefinedSettings.autoSaveEnabled)
            {
                if (IsInvoking(nameof(AutoSave)))
                {
                    ResetAutoSaveCountdown();
                }
                else
                {
                    InvokeRepeating(nameof(AutoSave), SaveFileSettings.preDefinedSettings.autoSaveTimer, SaveFileSettings.preDefinedSettings.autoSaveTimer);
                }
            }
        }

        /// <summary>
        /// The key is the iD plus the player suffix. The last-session suffix is never added, and
        /// the debug suffix is added only when ShouldUseDebugSuffixInDatabase allows it. Example:
        /// iD "Hp" for player 2, with divided saves and more than one player, gives "Hp_SaveID_2".
        /// </summary>
        public string GetDatabaseKey(BaseSakuraVariableSO requesterInformation)
            => requesterInformation.iD + GetSaveFileSuffix(gettingSuffixForDatabase: true,
                                                           isAffectedByPlayerID: requesterInformation.isAffectedByPlayerID);

        /// <summary>
        /// Creating a default casts the requester to
        /// SakuraVariableSO&lt;CustomVariableValueType&gt;, and each return casts the stored value
        /// to CustomVariable. Outside the try block below, a type mismatch throws
        /// InvalidCastException.
        /// </summary>
        public CustomVariable GetValueInstance<CustomVariable, CustomVariableValueType>(BaseSakuraVariableSO requesterInformation)
            where CustomVariable : BaseSakuraVariableInstance
            where CustomVariableValueType : IComparable<CustomVariableValueType>, IEquatable<CustomVariableValueType>
        {
            BaseSakuraVariableInstance returnValue = null;
            // Temporal values use the temporal dictionary. Other types use the persistent
            // dictionary when isAffectedByPlayerID is set and the non-ID one otherwise, and the
            // same choice is repeated below.
            string databaseIDKey = GetDatabaseKey(requesterInformation);

            // Non-storable values are created on first request and then kept only in memory; no
            // file is ever read for them.
            if (requesterInformation.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.NonStorable)
            {
                if (_nonStorableDatabase.TryGetValue(databaseIDKey, out returnValue))
                { 
                    // value is assigned to "returnValue" var, if block executed
                }
                else
                {
                    returnValue = new SakuraVariableInstance<CustomVariableValueType>((SakuraVariableSO<CustomVariableValueType>)requesterInformation);
                    _nonStorableDatabase.Add(databaseIDKey, returnValue);
                }
                    
                return (CustomVariable)returnValue;
            }

            // return the value already in memory, if any
            if ((requesterInformation.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal
                 ? database.TemporalDatabase
                 : requesterInformation.isAffectedByPlayerID
                   ? database.PersistentDatabase
                   : database.NonIDSpecificPersistentDatabase).TryGetValue(databaseIDKey, out returnValue))
            {
                return (CustomVariable)returnValue;
            }
            
            // database key is only the id, but loading can be something like: "ID_SaveID_2_Debug_1_LastSession"
            string loadingID = GetBaseName(requesterInformation) + GetSaveFileSuffix(isAffectedByPlayerID: requesterInformation.isAffectedByPlayerID);
            // loadingID carries the debug suffix whenever debug files are in use, so it can differ
            // from databaseIDKey.
            bool keepLastValidSessionCheck = SaveFileSettings.preDefinedSettings.keepLastValidSessionValues;
            
            // test "LastSession" suffix as well if "keepLastValidSessionValues" is enabled
            do
            {
                // With the setting off, the flag becomes true and the loop ends after one pass
                // over the current file. With it on, the first pass uses the current file and the
                // second the last-session file. If both passes miss, a default built from the SO
                // is added to the dictionary picked again after any loads.
                keepLastValidSessionCheck = !keepLastValidSessionCheck; // so the loop runs once for false, then again for true
                
                /*** TO INCREASE PERFORMANCE ***/
                Dictionary<string, BaseSakuraVariableInstance> dictionaryToUse
                    = requesterInformation.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal
                    ? database.TemporalDatabase
                    : requesterInformation.isAffectedByPlayerID
                      ? database.PersistentDatabase
                      : database.NonIDSpecificPersistentDatabase;
                /***/

                try
                {
                    // The file is checked once per pass, so the load calls below are told the path
                    // is already valid. Any exception from reading or casting is caught below, and
                    // the lookup moves on to the next pass or to a default.
                    if (XMLManager.FileNameExists(loadingID))
                    {
                        if (SaveFileSettings.preDefinedSettings.useOneFilePerVariable)
                        {
                            // In one-file mode, loadingID is the iD plus its suffix, so this file
                            // holds just this value. Add can't collide because the key was missing
                            // from this dictionary above.
                            returnValue = XMLManager.LoadXML<CustomVariable>(loadingID, SaveFileSettings.preDefinedSettings.encryptFiles);
                            dictionaryToUse.Add(databaseIDKey, returnValue);
                            return (CustomVariable)returnValue;
                        }
                        
                        // Each divided group loads at most once. If its file was already read and
                        // lacks this key, the lookup falls through to a default.
                        if (SaveFileSettings.preDefinedSettings.divideTemporalFromPersistent)
                        {
                            if (requesterInformation.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal)
                            {
                                if (!_alreadyAttemptedToLoadTemporalDatabase)
                                {
                                    TryToLoadTemporalDatabase(loadingID, true);
                                }
                            }
                            else if (requesterInformation.isAffectedByPlayerID)
                            {
                                if (!_alreadyAttemptedToLoadPersistentDatabase)
                                {
                                    TryToLoadPersistentDatabase(loadingID, true);
                                }
                            }
                            else
                            {
                                if (!_alreadyAttemptedToLoadNonIDSpecificDatabase)
                                {
                                    TryToLoadNonIDSpecificPersistentDatabase(loadingID, true);
                                }
                            }

                            /*** TO INCREASE PERFORMANCE ***/
                            dictionaryToUse
                            /***/
                            = requesterInformation.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal
                              ? database.TemporalDatabase
                              : requesterInformation.isAffectedByPlayerID
                                ? database.PersistentDatabase
                                : database.NonIDSpecificPersistentDatabase;

                            // dictionaryToUse is picked again above because a load replaces the
                            // dictionary object, which leaves the earlier reference pointing at
                            // the old one.
                            if (dictionaryToUse.TryGetValue(databaseIDKey, out returnValue))
                            {   // value is assigned to "returnValue" var, if block executed
                                return (CustomVariable)returnValue;
                            }
                        }
                        else
                        {
                            // The combined file loads only while no group has been attempted. On
                            // the second pass, the last-session file is therefore read only when
                            // the current file was missing.
                            if (!_alreadyAttemptedToLoadTemporalDatabase
                             && !_alreadyAttemptedToLoadPersistentDatabase
                             && !_alreadyAttemptedToLoadNonIDSpecificDatabase)
                            {
                                TryToLoadAllDatabases(loadingID, true);

                                /*** TO INCREASE PERFORMANCE ***/
                                dictionaryToUse
                                /***/
                                = requesterInformation.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal
                                  ? database.TemporalDatabase
                                  : requesterInformation.isAffectedByPlayerID
                                    ? database.PersistentDatabase
                                    : database.NonIDSpecificPersistentDatabase;

                                if (dictionaryToUse.TryGetValue(databaseIDKey, out returnValue))
                                {   // value is assigned to "returnValue" var, if block executed
                                    return (CustomVariable)returnValue;
                                }
                            }
                        }
                    }
                }
                catch (Exception) { /* will create a new default value below then */ }

                // swap loading IDs (in case keepLastValidSessionValues is true, should then prioritize the last session file to find initialization)
                loadingID = GetBaseName(requesterInformation) + GetSaveFileSuffix(true, requesterInformation.isAffectedByPlayerID);

            } while (!keepLastValidSessionCheck);


            // if nothing was found on the database or persistance file, create a new instance and add it to containing dictionary
            returnValue = new SakuraVariableInstance<CustomVariableValueType>((SakuraVariableSO<CustomVariableValueType>)requesterInformation);

            /*** TO INCREASE PERFORMANCE ***/
            Dictionary<string, BaseSakuraVariableInstance> dictionaryToUse_ = requesterInformation.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal
                                                                              ? database.TemporalDatabase
                                                                              : requesterInformation.isAffectedByPlayerID
                                                                                ? database.PersistentDatabase
                                                                                : database.NonIDSpecificPersistentDatabase;
            /***/

            dictionaryToUse_.Add(databaseIDKey, returnValue);
            return (CustomVariable)returnValue;
        }

        /// <summary>
        /// Each wrapper passes which groups to save. In combined-file mode, only the temporal flag
        /// changes what gets written.
        /// </summary>
        public void SaveAllValues() => SaveValues(true, true, true);

        public void SaveTemporalValues() => SaveValues(true, false, false);

        public void SavePersistentValues() => SaveValues(false, true, false);

        public void SaveNonIDSpecificValues() => SaveValues(false, false, true);

        public void SavePersistentAndNonIDPersistent() => SaveValues(false, true, true);

        /// <summary>
        /// Modes take precedence in this order: one file per variable, then separate group files,
        /// then one combined file. Nothing is written while ShouldSave is false.
        /// </summary>
        public void SaveValues(bool saveTemporal, bool savePersistent, bool saveNonIDSpecificPersistent)
        {
            if (!SaveFileSettings.ShouldSave) { return; }

            if (SaveFileSettings.preDefinedSettings.useOneFilePerVariable)
            {
                if (saveTemporal)
                {
                    SaveIndividuallyFromDatabaseDictionary(database.TemporalDatabase);
                    // The snapshot is refreshed only when temporal values are saved, so
                    // ReloadTemporalValues returns to this point.
                    _lastSavedTemporalDatabase = GenericDictionaryExtension.GetDeepClone(database.TemporalDatabase);
                }
                if (savePersistent)
                {
                    SaveIndividuallyFromDatabaseDictionary(database.PersistentDatabase);
                }
                if (saveNonIDSpecificPersistent)
                {
                    SaveIndividuallyFromDatabaseDictionary(database.NonIDSpecificPersistentDatabase);
                }
                return;
            }

            if (SaveFileSettings.preDefinedSettings.divideTemporalFromPersistent)
            {
                if (saveTemporal)
                {
                    SaveTemporalOnly();
                }
                if (savePersistent)
                {
                    SavePersistentOnly();
                }
                if (saveNonIDSpecificPersistent)
                {
                    SaveNonIDSpecificPersistentOnly();
                }
                return;
            }

            // The previous combined file is renamed to its last-session name before the new one is
            // written.
            if (SaveFileSettings.preDefinedSettings.keepLastValidSessionValues)
            {
                // Rename existent file to "LastValidSession" suffix
                XMLManager.RenameFile(SaveFileSettings.preDefinedSettings.saveFileName + GetSaveFileSuffix(),
                                      SaveFileSettings.preDefinedSettings.saveFileName + GetSaveFileSuffix(useLastSessionValue: true));
            }

            // savePersistent and saveNonIDSpecificPersistent aren't read in this mode, and both
            // persistent dictionaries are written either way. Without saveTemporal, the snapshot
            // takes the place of the temporal part, so unsaved temporal changes stay out of the
            // file.
            if (!saveTemporal)
            {
                // save with last saved temporal values
                var databaseToSave = new Database(GenericDictionaryExtension.GetDeepClone(_lastSavedTemporalDatabase),
                                                  GenericDictionaryExtension.GetDeepClone(database.PersistentDatabase),
                                                  GenericDictionaryExtension.GetDeepClone(database.NonIDSpecificPersistentDatabase));
                XMLManager.SaveXML(SaveFileSettings.preDefinedSettings.saveFileName + GetSaveFileSuffix(), databaseToSave, SaveFileSettings.preDefinedSettings.encryptFiles);
            }
            else
            {
                XMLManager.SaveXML(SaveFileSettings.preDefinedSettings.saveFileName + GetSaveFileSuffix(), database, SaveFileSettings.preDefinedSettings.encryptFiles);
                _lastSavedTemporalDatabase = GenericDictionaryExtension.GetDeepClone(database.TemporalDatabase);
            }
        }

        /// <summary>
        /// Each key becomes a file name, so files follow the GetDatabaseKey naming. With
        /// last-session keeping on, the old file is first renamed to the key plus
        /// lastValidSessionSuffix.
        /// </summary>
        public void SaveIndividuallyFromDatabaseDictionary(Dictionary<string, BaseSakuraVariableInstance> toSave)
        {
            foreach (var keyValuePair in toSave)
            {
                if (SaveFileSettings.preDefinedSettings.keepLastValidSessionValues)
                {
                    // Rename existent file to "LastValidSession" suffix
                    XMLManager.RenameFile(keyValuePair.Key, keyValuePair.Key + SaveFileSettings.preDefinedSettings.lastValidSessionSuffix);
                }
                SaveIndividualFile(keyValuePair.Key, keyValuePair.Value);
            }
        }

        /// <summary>
        /// Writes one value to a file named by the key, encrypted when encryptFiles is set.
        /// </summary>
        public void SaveIndividualFile(string key, BaseSakuraVariableInstance value)
        {
            XMLManager.SaveXML(key, value, SaveFileSettings.preDefinedSettings.encryptFiles);
        }

        /// <summary>
        /// Renames and then writes the temporal file, then refreshes the snapshot so that
        /// ReloadTemporalValues restores what was just saved.
        /// </summary>
        private void SaveTemporalOnly()
        {
            if (SaveFileSettings.preDefinedSettings.keepLastValidSessionValues)
            {
                // Rename existent file to "LastValidSession" suffix
                XMLManager.RenameFile(SaveFileSettings.preDefinedSettings.temporalSaveFileName + GetSaveFileSuffix(),
                                      SaveFileSettings.preDefinedSettings.temporalSaveFileName + GetSaveFileSuffix(useLastSessionValue: true));
            }
            XMLManager.SaveXML(SaveFileSettings.preDefinedSettings.temporalSaveFileName + GetSaveFileSuffix(), database.TemporalDatabase, SaveFileSettings.preDefinedSettings.encryptFiles);

            // update "lastSavedTemporalDatabase" with current values
            _lastSavedTemporalDatabase = GenericDictionaryExtension.GetDeepClone(database.TemporalDatabase);
        }

        /// <summary>
        /// Runs the same rename-then-write steps for the per-player persistent file; the snapshot
        /// isn't touched.
        /// </summary>
        private void SavePersistentOnly()
        {
            if (SaveFileSettings.preDefinedSettings.keepLastValidSessionValues)
            {
                // Rename existent file to "LastValidSession" suffix
                XMLManager.RenameFile(SaveFileSettings.preDefinedSettings.persistentSaveFileName + GetSaveFileSuffix(),
                                      SaveFileSettings.preDefinedSettings.persistentSaveFileName + GetSaveFileSuffix(useLastSessionValue: true));
            }
            XMLManager.SaveXML(SaveFileSettings.preDefinedSettings.persistentSaveFileName + GetSaveFileSuffix(), database.PersistentDatabase, SaveFileSettings.preDefinedSettings.encryptFiles);
        }

        /// <summary>
        /// Runs the same rename-then-write steps for the file shared by all players.
        /// </summary>
        private void SaveNonIDSpecificPersistentOnly()
        {
            if (SaveFileSettings.preDefinedSettings.keepLastValidSessionValues)
            {
                // Rename existent file to "LastValidSession" suffix
                XMLManager.RenameFile(SaveFileSettings.preDefinedSettings.nonIdSpecificPersistentSaveFileName + GetSaveFileSuffix(),
                                      SaveFileSettings.preDefinedSettings.nonIdSpecificPersistentSaveFileName + GetSaveFileSuffix(useLastSessionValue: true));
            }
            XMLManager.SaveXML(SaveFileSettings.preDefinedSettings.nonIdSpecificPersistentSaveFileName + GetSaveFileSuffix(), database.NonIDSpecificPersistentDatabase, SaveFileSettings.preDefinedSettings.encryptFiles);
        }

        /// <summary>
        /// One-file mode returns at once, because GetValueInstance reads each variable's file on
        /// demand.
        /// </summary>
        public void LoadSavedValues()
        {
            if (SaveFileSettings.preDefinedSettings.useOneFilePerVariable) { return; }

            // This suffix carries the current player ID for all three divided files.
            string fileSuffix = GetSaveFileSuffix();

            if (SaveFileSettings.preDefinedSettings.divideTemporalFromPersistent)
            {
                // try to load non last session first if keepLastValidSessionValues is true (since both can exist and last session may not exist, like the case NEW GAME was initialized)
                bool checkKeepLastValidSessionValues = SaveFileSettings.preDefinedSettings.keepLastValidSessionValues;
                // Uses the same toggle as GetValueInstance: one pass with the setting off, two
                // with it on. The second pass uses the last-session suffix and only for groups
                // still not loaded.
                do
                {
                    checkKeepLastValidSessionValues = !checkKeepLastValidSessionValues; // so the loop runs once for false, then again for true

                    if (!TemporalValuesAreLoaded)
                    {
                        TryToLoadTemporalDatabase(SaveFileSettings.preDefinedSettings.temporalSaveFileName + fileSuffix);
                    }
                    if (!PersistentValuesAreLoaded)
                    {
                        TryToLoadPersistentDatabase(SaveFileSettings.preDefinedSettings.persistentSaveFileName + fileSuffix);
                    }
                    if (!NonIDSpecificPersistentValuesAreLoaded)
                    {
                        TryToLoadNonIDSpecificPersistentDatabase(SaveFileSettings.preDefinedSettings.nonIdSpecificPersistentSaveFileName + fileSuffix);
                    }

                    fileSuffix = GetSaveFileSuffix(useLastSessionValue: true);
                } while (!checkKeepLastValidSessionValues);
            }

            /*** Not loading both at the same time since "GetDatabase()" can create a new variable if it doesn't exist upon Gamestart/Scene loaded... */
            if (TemporalValuesAreLoaded || PersistentValuesAreLoaded || NonIDSpecificPersistentValuesAreLoaded) { return; }
            // Reached in combined mode, or in divided mode when nothing was loaded above. The
            // current combined file is tried first, then the last-session one if that setting is
            // on.
            fileSuffix = GetSaveFileSuffix(false);
            TryToLoadAllDatabases(SaveFileSettings.preDefinedSettings.saveFileName + fileSuffix);
            if (TemporalValuesAreLoaded || PersistentValuesAreLoaded || NonIDSpecificPersistentValuesAreLoaded) { return; }

            if (!SaveFileSettings.preDefinedSettings.keepLastValidSessionValues) { return; }
            fileSuffix = GetSaveFileSuffix(true);
            TryToLoadAllDatabases(SaveFileSettings.preDefinedSettings.saveFileName + fileSuffix);
        }

        /// <summary>
        /// If using "divideTemporalFromPersistent", then this would only try to load the "Temporal" database file.
        /// </summary>
        public void TryToLoadTemporalDatabase(string fileName, bool alreadyConfirmedPathIsValid = false)
        {
            // Returns when the group already counts as loaded, or when the file is missing, unless
            // the caller has confirmed the path.
            if (TemporalValuesAreLoaded || (!alreadyConfirmedPathIsValid && !XMLManager.FileNameExists(fileName))) { return; }

            // The flag is set before reading, so a failed read still blocks further attempts until
            // the flags are reset.
            _alreadyAttemptedToLoadTemporalDatabase = true;

            // The dictionary object is replaced, not filled. The snapshot is a deep clone, so it
            // stays separate from later edits.
            database.TemporalDatabase = XMLManager.LoadXML<Dictionary<string, BaseSakuraVariableInstance>>(fileName, SaveFileSettings.preDefinedSettings.encryptFiles);
            // then, update "lastSavedTemporalDatabase" with current values
            _lastSavedTemporalDatabase = GenericDictionaryExtension.GetDeepClone(database.TemporalDatabase);
            OnNewTemporalDatabaseIsLoaded();
        }

        /// <summary>
        /// If using "divideTemporalFromPersistent", then this would only try to load the "Persistent" database file.
        /// </summary>
        public void TryToLoadPersistentDatabase(string fileName, bool alreadyConfirmedPathIsValid = false)
        {
            if (PersistentValuesAreLoaded || (!alreadyConfirmedPathIsValid && !XMLManager.FileNameExists(fileName))) { return; }

            _alreadyAttemptedToLoadPersistentDatabase = true;

            database.PersistentDatabase = XMLManager.LoadXML<Dictionary<string, BaseSakuraVariableInstance>>(fileName, SaveFileSettings.preDefinedSettings.encryptFiles);
            OnNewPersistentDatabaseIsLoaded();
        }

        /// <summary>
        /// If using "divideTemporalFromPersistent", then this would only try to load the "NonIDSpecificPersistentDatabase" database file.
        /// </summary>
        public void TryToLoadNonIDSpecificPersistentDatabase(string fileName, bool alreadyConfirmedPathIsValid = false)
        {
            if (NonIDSpecificPersistentValuesAreLoaded || (!alreadyConfirmedPathIsValid && !XMLManager.FileNameExists(fileName))) { return; }

            _alreadyAttemptedToLoadNonIDSpecificDatabase = true;

            database.NonIDSpecificPersistentDatabase = XMLManager.LoadXML<Dictionary<string, BaseSakuraVariableInstance>>(fileName, SaveFileSettings.preDefinedSettings.encryptFiles);
            OnNewNonIDSpecificPersistentDatabaseIsLoaded();
        }

        /// <summary>
        /// <para>
        /// - If using "divideTemporalFromPersistent" = false,
        /// 
        /// - <paramref name="loadTemporalOnly"/> = true, then will also only load the "Temporal" variables,
        /// 
        /// - <paramref name="loadTemporalOnly"/> = false, then will load everything.
        /// </para>
        /// </summary>
        public void TryToLoadAllDatabases(string fileName, bool alreadyConfirmedPathIsValid = false, bool loadTemporalOnly = false)
        {
            // When loadTemporalOnly is true, loaded persistent groups do not block the load. A
            // loaded temporal group always does. Non-ID values are shared by every player, so
            // those already in memory (as after ChangeSaveFile) do not block it and are kept.
            bool keepNonIDSpecificValues = NonIDSpecificPersistentValuesAreLoaded;
            // keepNonIDSpecificValues is read above, before the flags are set, because setting
            // them makes every group count as loaded.
            if (TemporalValuesAreLoaded
                || (PersistentValuesAreLoaded && !loadTemporalOnly)
                || (!alreadyConfirmedPathIsValid && !XMLManager.FileNameExists(fileName))) { return; }

            // All three flags are set even with loadTemporalOnly, so persistent groups that
            // weren't replaced still count as attempted.
            _alreadyAttemptedToLoadTemporalDatabase = true;
            _alreadyAttemptedToLoadPersistentDatabase = true;
            _alreadyAttemptedToLoadNonIDSpecificDatabase = true;

            Database loadedFile = XMLManager.LoadXML<Database>(fileName, SaveFileSettings.preDefinedSettings.encryptFiles);

            database.TemporalDatabase = loadedFile.TemporalDatabase;
            // then, update "lastSavedTemporalDatabase" with current values
            _lastSavedTemporalDatabase = GenericDictionaryExtension.GetDeepClone(database.TemporalDatabase);
            OnNewTemporalDatabaseIsLoaded();

            if (!loadTemporalOnly)
            {
                database.PersistentDatabase = loadedFile.PersistentDatabase;
                OnNewPersistentDatabaseIsLoaded();
                
                if (!keepNonIDSpecificValues)
                {
                    database.NonIDSpecificPersistentDatabase = loadedFile.NonIDSpecificPersistentDatabase;
                    OnNewNonIDSpecificPersistentDatabaseIsLoaded();
                }
            }
        }

        /// <summary>
        /// <paramref name="gettingSuffixForDatabase"/>: refers to <see cref="GetValueInstance{CustomVariable, CustomVariableValueType}"/> and <see cref="GetDatabaseKey(BaseSakuraVariableSO)"/>
        /// and <see cref="SaveFileSettings.ShouldUseDebugSuffixInDatabase"/>
        /// </summary>
        public string GetSaveFileSuffix(bool useLastSessionValue = false, bool isAffectedByPlayerID = true, bool gettingSuffixForDatabase = false)
        {
            // Parts are appended in the order player, debug, last session. Example: player 1,
            // debug file 3 with debugFileNameSuffix "Debug", and useLastSessionValue with
            // lastValidSessionSuffix "_LastSession" gives "_SaveID_1_Debug_3_LastSession".
            string returnString = string.Empty;

            // The player part needs isAffectedByPlayerID, divided saves, more than one player and
            // a non-negative current ID.
            if (isAffectedByPlayerID
                && SaveFileSettings.preDefinedSettings.divideSaveFilesByPlayerID
                && SaveFileSettings.preDefinedSettings.maxPlayerIDNumber > 1
                && SaveFileSettings.currentPlayerID >= 0)
            {
                returnString += "_SaveID_" + SaveFileSettings.currentPlayerID;
            }
            if (SaveFileSettings.UsingDebugFiles)
            {
                // Database keys get the debug part only when ShouldUseDebugSuffixInDatabase is
                // true, while file names get it whenever debug files are in use.
                if (!gettingSuffixForDatabase || SaveFileSettings.ShouldUseDebugSuffixInDatabase)
                {
                    returnString += "_" + SaveFileSettings.preDefinedSettings.debugFileNameSuffix + "_" + SaveFileSettings.preDefinedSettings.currentDebugFile;
                }
            }
            // Needs both the argument and the setting, so callers can pass true whether or not
            // last-session keeping is on.
            if (useLastSessionValue && SaveFileSettings.preDefinedSettings.keepLastValidSessionValues)
            {
                returnString += SaveFileSettings.preDefinedSettings.lastValidSessionSuffix;
            }

            return returnString;
        }

        /// <summary>
        /// Picks the file name prefix. One-file mode uses the variable's own iD, and undivided
        /// groups use the combined name. Otherwise the prefix is the group's own file, chosen by
        /// the same rule as the dictionary choice.
        /// </summary>
        public string GetBaseName(BaseSakuraVariableSO toCheck)
        {
            if (SaveFileSettings.preDefinedSettings.useOneFilePerVariable)
            {
                return toCheck.iD;
            }
            
            // using any combined ID (instead of divideTemporalFromPersistent = true)
            if (!SaveFileSettings.preDefinedSettings.divideTemporalFromPersistent)
            {
                return SaveFileSettings.preDefinedSettings.saveFileName;
            }

            if (toCheck.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal)
            {
                return SaveFileSettings.preDefinedSettings.temporalSaveFileName;
            }
            else if (toCheck.isAffectedByPlayerID)
            {
                return SaveFileSettings.preDefinedSettings.persistentSaveFileName;
            }
            else
            {
                return SaveFileSettings.preDefinedSettings.nonIdSpecificPersistentSaveFileName;
            }
        }

        /// <summary>
        /// Scheduled by name through InvokeRepeating, so it saves every group each autoSaveTimer
        /// seconds.
        /// </summary>
        public void AutoSave()
        {
            SaveAllValues();
        }

        public void ResetAutoSaveCountdown()
        {
            if (!SaveFileSettings.preDefinedSettings.autoSaveEnabled)
            {
                return;
            }

            // Cancelling first keeps a single repeating schedule, and the next save then comes a
            // full autoSaveTimer after this call.
            CancelInvoke(nameof(AutoSave));

            InvokeRepeating(nameof(AutoSave), SaveFileSettings.preDefinedSettings.autoSaveTimer, SaveFileSettings.preDefinedSettings.autoSaveTimer);
        }

        #region Events
        /// <summary>
        /// Each raise passes a new empty args object; with no subscribers, nothing happens.
        /// </summary>
        protected virtual void OnNewTemporalDatabaseIsLoaded()
        {
            if (NewTemporalDatabaseIsLoaded != null)
            {
                NewTemporalDatabaseIsLoaded.Invoke(this, new NewDatabaseIsLoadedEventArgs());
            }
        }
        protected virtual void OnNewPersistentDatabaseIsLoaded()
        {
            if (NewPersistentDatabaseIsLoaded != null)
            {
                NewPersistentDatabaseIsLoaded.Invoke(this, new NewDatabaseIsLoadedEventArgs());
            }
        }
        protected virtual void OnNewNonIDSpecificPersistentDatabaseIsLoaded()
        {
            if (NewNonIDSpecificPersistentDatabaseIsLoaded != null)
            {
                NewNonIDSpecificPersistentDatabaseIsLoaded.Invoke(this, new NewDatabaseIsLoadedEventArgs());
            }
        }
        #endregion
        #region Initialization
        /// <summary>
        /// Replaces the dictionaries without clearing the attempt flags, which drops every value
        /// held in memory.
        /// </summary>
        public void Init()
        {
            database = new Database();
            _lastSavedTemporalDatabase = new Dictionary<string, BaseSakuraVariableInstance>();
            _nonStorableDatabase = new Dictionary<string, BaseSakuraVariableInstance>();
        }
        protected override void Start()
        {
            base.Start();

            // Loads saved values once at start. The IsInvoking check below avoids a second
            // repeating schedule when ChangeSaveFile has already started one.
            LoadSavedValues();

            if (SaveFileSettings.preDefinedSettings.autoSaveEnabled)
            {
                if (IsInvoking(nameof(AutoSave)))
                {
                    ResetAutoSaveCountdown();
                }
                else
                {
                    InvokeRepeating(nameof(AutoSave), SaveFileSettings.preDefinedSettings.autoSaveTimer, SaveFileSettings.preDefinedSettings.autoSaveTimer);
                }
            }
        }
        #endregion
    }
}
