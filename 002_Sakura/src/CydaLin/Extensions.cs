using UnityEngine;

namespace CydaLin
{
    /// <summary>
    /// Extension methods of CydaLin.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The object's component of type T, added first if it has none.
        /// </summary>
        public static T SafeGetComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    }
}
