using UnityEngine;

namespace CydaLin
{
    /// <summary>
    /// Scriptable asset singleton with an editor attribute.
    /// </summary>
    /// <seealso cref="CydaLin.ScriptableAssetWithEditor" />
    /// <seealso cref="UnityEngine.ISerializationCallbackReceiver" />
    public class ScriptableAssetSingletonWithEditor<T> : ScriptableAssetWithEditor, ISerializationCallbackReceiver where T : ScriptableAssetSingletonWithEditor<T>
    {
        private static T _instance;
        /// <summary>
        /// instance
        /// </summary>
        public static T instance { get { return _instance; } }

        /// <summary>
        /// Updates when the object is serialized.
        /// </summary>
        public virtual void OnBeforeSerialize() { }
        
        /// <summary>
        /// Updates when the object is deserialized.
        /// </summary>
        public virtual void OnAfterDeserialize()
        {
            // instance is set only when an asset of type T is deserialized, so it stays null until
            // one loads. If several load, the last one wins.
            _instance = this as T;
        }
    }
}
