namespace Sakura.Core.Tools
{
    // Utilitary attribute that triggers a callback when setting a new value on the Inspector for the specified field.
    // It is possible to have multiple callbacks per field.
    public class OnChangeCallbackAttribute : UnityEngine.PropertyAttribute
    {
        public string[] callbackNames;

        /// <summary>
        /// Names are kept in the order given; with none passed, callbackNames is an empty array,
        /// not null.
        /// </summary>
        public OnChangeCallbackAttribute(params string[] callbackNames)
        {
            this.callbackNames = callbackNames;
        }
    }
}
