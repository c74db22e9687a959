using System;
using System.Collections.Generic;
using System.Linq;

namespace Sakura.Core
{
    /// <summary>
    /// Class used to store multiple temporally saved variables inside references from IDs.
    /// </summary>
    [Serializable]
    public class Database : CustomBaseClass
    {
        /// <summary>
        /// Non-SO holder for temporal references, in the form of ID.
        /// </summary>
        public Dictionary<string, BaseSakuraVariableInstance> TemporalDatabase { get; set; }

        /// <summary>
        /// Non-SO holder for persistent references, in the form of ID.
        /// </summary>
        public Dictionary<string, BaseSakuraVariableInstance> PersistentDatabase { get; set; }

        /// <summary>
        /// Non-SO holder for persistent and non ID specific references.
        /// </summary>
        public Dictionary<string, BaseSakuraVariableInstance> NonIDSpecificPersistentDatabase { get; set; }

        /// <summary>
        /// Used to initialize the database for use.
        /// </summary>
        public Database() : base()
        {
            // Starts with three empty dictionaries, so a new database is never holding null
            // collections.
            Init();
        }

        /// <summary>
        /// Used to construct databases using existing dictionaries.
        /// </summary>
        /// <param name="temporalDatabase">Used as Temporal Database.</param>
        /// <param name="persistentDatabase">Used as Persistent Database.</param>
        /// <param name="nonIDSpecificDatabase">Used as Non ID Specific Persistent Database.</param>
        public Database(Dictionary<string, BaseSakuraVariableInstance> temporalDatabase,
            Dictionary<string, BaseSakuraVariableInstance> persistentDatabase,
            Dictionary<string, BaseSakuraVariableInstance> nonIDSpecificDatabase
            ) : base()
        {
            // The dictionaries are stored by reference, not copied, and may be null. Changes made
            // through the database also show in the caller's dictionaries.
            TemporalDatabase = temporalDatabase;
            PersistentDatabase = persistentDatabase;
            NonIDSpecificPersistentDatabase = nonIDSpecificDatabase;
        }

        /// <summary>
        /// Used to initialize the dictionaries.
        /// </summary>
        public void Init()
        {
            // Init replaces each dictionary with a new one, dropping every stored instance, and
            // does not clear the old objects.
            TemporalDatabase = new Dictionary<string, BaseSakuraVariableInstance>();
            PersistentDatabase = new Dictionary<string, BaseSakuraVariableInstance>();
            NonIDSpecificPersistentDatabase = new Dictionary<string, BaseSakuraVariableInstance>();
        }
    }
}
