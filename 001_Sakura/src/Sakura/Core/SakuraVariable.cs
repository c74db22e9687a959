/*
 * Wraps a ScriptableObject-defined variable and lazily binds it to a value instance kept in
 * SakuraVariableManager's databases. The first read or write of the local value, the frozen flag
 * or Instance subscribes to the manager's database-loaded event matching the asset's persistence
 * type and player-ID setting, then resolves the instance. When that database is reloaded, the
 * handler drops the cached instance and resolves it again, so later reads follow the new data.
 * Hardcoded assets skip all of this: they return the asset's initial value and report frozen.
 * Writes to immediately persistent variables trigger a save chosen by the save-file settings.
 */
using System;
namespace Sakura.Core
{
    [Serializable]
    public class SakuraVariable<TValueType, TSOValueType> : CustomBaseClass, IEquatable<SakuraVariable<TValueType, TSOValueType>>, ISakuraVariable<TValueType, TSOValueType>
        where TValueType : IComparable<TValueType>, IEquatable<TValueType>
        where TSOValueType : SakuraVariableSO<TValueType>
    {
        // Non serializable
        protected SakuraVariableInstance<TValueType> _valueReference;

        // Serializable
        [UnityEngine.SerializeField] protected TSOValueType _sakuraVariableSOReference;
        /// <summary>
        /// Guards SubscribeToEvents and UnsubscribeFromEvents so each attaches or detaches the
        /// handler once.
        /// </summary>
        protected bool _hasSubscribedToEvents = false;

        // Constructors
        public SakuraVariable() { _hasSubscribedToEvents = false; }
        public SakuraVariable(TSOValueType referenceToSO)
        {
            _sakuraVariableSOReference = referenceToSO;
            _hasSubscribedToEvents = false;
        }

        // Proxy properties
        public bool IsLocalValueFrozen
        {
            get
            {
                ParameterCheck();
                // Hardcoded variables have no instance, so they report frozen without subscribing
                // or initializing.
                if (_sakuraVariableSOReference.isHardcoded)
                {
                    return true;
                }

                AttemptToSubscribeToEventsAndInitialize();
                return _valueReference.IsInstanceValueFrozen;
            }
            set
            {
                ParameterCheck();
                // Setting the frozen flag on a hardcoded variable is silently ignored.
                if (_sakuraVariableSOReference.isHardcoded) { return; }

                AttemptToSubscribeToEventsAndInitialize();
                _valueReference.IsInstanceValueFrozen = value;
            }
        }
        public virtual TValueType LocalValue
        {
            get
            {
                ParameterCheck();

                if (_sakuraVariableSOReference.isHardcoded)
                {
                    return _sakuraVariableSOReference.initialValue;
                }

                AttemptToSubscribeToEventsAndInitialize();
                return _valueReference.InstanceValue;
            }
            set
            {
                ParameterCheck();
                // Writes to a hardcoded variable are dropped; otherwise the instance is updated
                // first and then SaveIfNeeded may write it out.
                if (_sakuraVariableSOReference.isHardcoded) { return; }

                AttemptToSubscribeToEventsAndInitialize();
                _valueReference.InstanceValue = value;
                SaveIfNeeded();
            }
        }

        // Normal properties
        public bool Debug_IsNull => _sakuraVariableSOReference == null;
        public string ID => _sakuraVariableSOReference.iD;

        // Methods
        protected void AttemptToSubscribeToEventsAndInitialize()
        {
            // Each step runs only while still needed, so after the first access both checks simply
            // fall through.
            if (!_hasSubscribedToEvents) { SubscribeToEvents(); }
            if (_valueReference == null) { InitializeValue(); }
        }

        protected void ParameterCheck()
        {
        }
        protected void SaveIfNeeded()
        {
            // Only ImmediatePersistent variables save on write; other persistence types are not
            // saved here.
            if (_sakuraVariableSOReference.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.ImmediatePersistent)
            {
                // One file per variable writes just this key's instance. Otherwise, with temporal
                // and persistent divided, the player-ID flag picks which persistent database is
                // saved, and without division both persistent databases are saved together.
                if (GameSettingsManager.Instance.saveFileSettings.preDefinedSettings.useOneFilePerVariable)
                {
                    SakuraVariableManager.Instance.SaveIndividualFile(
                        SakuraVariableManager.Instance.GetDatabaseKey(_sakuraVariableSOReference), _valueReference);
                }
                else if (GameSettingsManager.Instance.saveFileSettings.preDefinedSettings.divideTemporalFromPersistent)
                {
                    if (_sakuraVariableSOReference.isAffectedByPlayerID)
                    {
                        SakuraVariableManager.Instance.SavePersistentValues();
                    }
                    else { SakuraVariableManager.Instance.SaveNonIDSpecificValues(); }
                    
                }
                else
                {
                    SakuraVariableManager.Instance.SavePersistentAndNonIDPersistent();
                }
                
            }
        }

        public void InitializeValue()
        {
            if (_sakuraVariableSOReference.isHardcoded) { return; }

            // The dictionary is picked as Temporal first, then by player-ID flag. A missing key
            // gets a fresh instance built from the asset and added, so later wrappers with the
            // same key share that object. Other load types get their instance from the manager.
            if (_sakuraVariableSOReference.loadType == BaseSakuraVariableSO.EVariableLoadType.LoadScriptableObjectInitialValue)
            {
                BaseSakuraVariableInstance existingValue = null;

                var requiredKey = SakuraVariableManager.Instance.GetDatabaseKey(_sakuraVariableSOReference);
                var dictionaryToUse = _sakuraVariableSOReference.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal
                    ? SakuraVariableManager.Instance.database.TemporalDatabase
                    : _sakuraVariableSOReference.isAffectedByPlayerID
                        ? SakuraVariableManager.Instance.database.PersistentDatabase
                        : SakuraVariableManager.Instance.database.NonIDSpecificPersistentDatabase;

                var gotExistingValue = dictionaryToUse.TryGetValue(requiredKey, out existingValue);
                if (gotExistingValue)
                {
                    // The cast throws InvalidCastException if the stored instance holds a
                    // different value type.
                    _valueReference = (SakuraVariableInstance<TValueType>)existingValue;
                }
                else
                {
                    _valueReference = new SakuraVariableInstance<TValueType>(_sakuraVariableSOReference);
                    dictionaryToUse.Add(requiredKey, _valueReference);
                }
            }
            else
            {
                _valueReference = SakuraVariableManager.Instance.GetValueInstance<SakuraVariableInstance<TValueType>, TValueType>(_sakuraVariableSOReference);
            }

            // With frozenPersistence set, the instance keeps whatever frozen state it already has.
            if (_sakuraVariableSOReference.frozenPersistence)
            {
                return;
            }
            // Frozen only when debugMaster includes UseIgnoreChanges, the ignore flag for this
            // variable's kind is set, and the ID is in the ignore dictionary. Example: a
            // persistent variable whose ID is listed, with only UseIgnoreChanges and
            // IgnoreTemporalChanges set, ends up unfrozen. The setter finds _valueReference
            // already set here, so it does not re-enter initialization.
            IsLocalValueFrozen = ((GameSettingsManager.Instance.saveFileSettings.preDefinedSettings.debugMaster & SaveFileSettingsSO.EDebugSettings.UseIgnoreChanges) != 0 &&
                            ((_sakuraVariableSOReference.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal && ((GameSettingsManager.Instance.saveFileSettings.preDefinedSettings.ignoreChanges & SaveFileSettingsSO.EIgnoreChanges.IgnoreTemporalChanges) != 0))
                             || (_sakuraVariableSOReference.persistenceType != BaseSakuraVariableSO.EVariablePersistenceType.Temporal && ((GameSettingsManager.Instance.saveFileSettings.preDefinedSettings.ignoreChanges & SaveFileSettingsSO.EIgnoreChanges.IgnorePersistentChanges) != 0)))
                            && (GameSettingsManager.Instance.saveFileSettings.IsValueInIgnoreDictionary(_sakuraVariableSOReference.iD)));
        }
        public void OnNewDatabaseIsLoaded(object sender, NewDatabaseIsLoadedEventArgs e)
        {
            // Clearing first makes InitializeValue look up the newly loaded dictionary instead of
            // keeping the stale instance.
            _valueReference = null;
            InitializeValue();
        }
        public void SubscribeToEvents()
        {
            if (_sakuraVariableSOReference.isHardcoded) { return; }
            if (!_hasSubscribedToEvents)
            {
                // Uses the same choice as the dictionary lookup in InitializeValue;
                // UnsubscribeFromEvents repeats this choice, so the two must stay in step.
                if (_sakuraVariableSOReference.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal)
                {
                    SakuraVariableManager.Instance.NewTemporalDatabaseIsLoaded += OnNewDatabaseIsLoaded;
                }
                else if (!_sakuraVariableSOReference.isAffectedByPlayerID)
                {
                    SakuraVariableManager.Instance.NewNonIDSpecificPersistentDatabaseIsLoaded += OnNewDatabaseIsLoaded;
                }
                else
                {
                    SakuraVariableManager.Instance.NewPersistentDatabaseIsLoaded += OnNewDatabaseIsLoaded;
                }
                _hasSubscribedToEvents = true;
            }
        }
        public void UnsubscribeFromEvents()
        {
            // Hardcoded variables never subscribe, so there is nothing to remove.
            if (_sakuraVariableSOReference.isHardcoded) { return; }
            if (_hasSubscribedToEvents)
            {
                if (_sakuraVariableSOReference.persistenceType == BaseSakuraVariableSO.EVariablePersistenceType.Temporal)
                {
                    SakuraVariableManager.Instance.NewTemporalDatabaseIsLoaded -= OnNewDatabaseIsLoaded;
                }
                else if (!_sakuraVariableSOReference.isAffectedByPlayerID)
                {
                    SakuraVariableManager.Instance.NewNonIDSpecificPersistentDatabaseIsLoaded -= OnNewDatabaseIsLoaded;
                }
                else
                {
                    SakuraVariableManager.Instance.NewPersistentDatabaseIsLoaded -= OnNewDatabaseIsLoaded;
                }
                _hasSubscribedToEvents = false;
            }
        }

        // Debug accessors
        public SakuraVariableInstance<TValueType> Instance
        {
            get
            {
                ParameterCheck();
                // For a hardcoded asset both steps return early, so this returns null.
                AttemptToSubscribeToEventsAndInitialize();
                return _valueReference;
            }
        }

        // Overrides
        public override string ToString()
        {
            // Goes through LocalValue and IsLocalValueFrozen, so printing a variable may subscribe
            // and initialize it.
            return "[Current LocalValue: " + LocalValue + " | Frozen LocalValue: " + IsLocalValueFrozen + " | SO Reference: " +
                    _sakuraVariableSOReference + ("]\n");
        }
        public bool Equals(SakuraVariable<TValueType, TSOValueType> other)
        {
            if (other == null)
            {
                return false;
            }
            // Compares only asset IDs, so wrappers over two distinct assets with the same ID count
            // as equal.
            return _sakuraVariableSOReference.iD.Equals(other._sakuraVariableSOReference.iD);
        }
    }
    /// <summary>
    /// Carries no data; OnNewDatabaseIsLoaded does not read it.
    /// </summary>
    public class NewDatabaseIsLoadedEventArgs : EventArgs { }
}
