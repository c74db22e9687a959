using UnityEngine;

namespace Sakura.Core.Tools
{
    // Utilitary attribute that creates a GUI which shows a selectable text on the inspector.
    // Selectable text means that the user can mark a text and grab it for copy/paste operations.
    public class SelectableLabelAttribute : PropertyAttribute
    {
        public string text;

        /// <summary>
        /// Attribute arguments must be compile-time constants, so the text is fixed in code.
        /// </summary>
        public SelectableLabelAttribute(string text)
        {
            this.text = text;
        }
    }
}
