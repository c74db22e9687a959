using UnityEngine; //import UnityEngine to be able to use the PropertyAttribute

namespace Sakura.Core.Tools
{
    public class PopupAttribute : PropertyAttribute
    {
        public object[] list;

        /// <summary>
        /// Entries keep the order given and must be compile-time constants or typeof expressions.
        /// </summary>
        public PopupAttribute(params object[] list)
        {
            this.list = list;
        }
    }
}
