using UnityEngine;

namespace Sakura.Core.Tools
{
    // Utilitary attribute that will provide all available Active scenes on a dropdown list on the Inspector.
    // The list of active scenes is taken from the Editor File >>Build Settings>> Scenes In Build section.
    public class SceneNameAttribute : PropertyAttribute
    {
        public int selectedValue = 0;
        public bool activeScenesOnly = true;

        /// <summary>
        /// True is the default both here and on the field, so the parameterless form lists active
        /// scenes only.
        /// </summary>
        public SceneNameAttribute(bool activeScenesOnly = true)
        {
            this.activeScenesOnly = activeScenesOnly;
        }

        #region Public Variables

        #endregion

        #region Class Constructor

        #endregion
    }
}
