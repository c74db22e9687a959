/*
 * Abstract base for settings classes that declares two check hooks and two lifecycle hooks.
 * CheckEverything runs CheckPreDefinedSettings and then CheckIfDebugModeIsOn, and because it is
 * Conditional on DEBUG_MASTER, calls to it vanish wherever that symbol is undefined.
 */
using UnityEngine;
using System.Diagnostics;

namespace Sakura.Core
{
	public abstract class ASettings : CustomBaseClass 
	{
        #region Abstract Methods

        public abstract void CheckPreDefinedSettings ();
        public abstract void CheckIfDebugModeIsOn ();
        public abstract void OnAwake ();
        public abstract void OnStart ();

        #endregion
        #region Public Check Methods

        /// <summary>
        /// This calls both check methods.
        /// </summary>
        [Conditional ("DEBUG_MASTER")]
        public void CheckEverything ()
        {
            CheckPreDefinedSettings ();
            CheckIfDebugModeIsOn ();
        }

        #endregion
    }
}
