using UnityEngine;

namespace Sakura.Core.Tools
{
    // Utilitary attribute that shows a nondeletable variable.
    public class ReadOnlyAttribute : PropertyAttribute
    {
        #region Public Variables

        #endregion

        #region Class Constructor

        #endregion
    }
}
