/*
 * Base ScriptableObject that stamps a new asset with the day it was created and carries a freeze
 * flag toggled from the inspector context menu. The constructor sets the date and calls the
 * virtual Init only while no date is set yet, so subclasses reset their own defaults in Init.
 */
using Sakura.Core.Tools;
using System;
using UnityEngine;

namespace Sakura.Core
{
    public class CustomScriptableObject : ScriptableObject
    {
        [ReadOnly]
        [Tooltip("Day in which the asset was initially created.")]
        public string creationDate = string.Empty;

        [HideInInspector]
        public bool areValuesFrozen = false;

        public CustomScriptableObject()
        {
            if (creationDate.Equals(string.Empty))
            {
                creationDate = DateTime.Now.ToString("dd-MMM-yy");
                // Init is virtual and runs inside the base constructor, so a subclass override
                // runs before that subclass's own constructor body.
                Init();
            }
        }

        [ContextMenu("Toggle -- Freeze Current Values", false, 1)]
        protected virtual void ToggleFreezeCurrentValues()
        {
            // Flips the flag: true becomes false and false becomes true.
            areValuesFrozen = (areValuesFrozen == false) ? true : false;
        }

        protected virtual void Init()
        {
            areValuesFrozen = false;
        }
    }
}
