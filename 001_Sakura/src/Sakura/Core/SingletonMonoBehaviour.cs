using UnityEngine;

namespace Sakura.Core
{
    /// <summary>
    /// NEVER make a Singleton's field/property "private", singleton shouldn't be tampered with.
    /// Use this type of singleton only for class instances "sealed" for easier inheritance management.
    /// </summary>
    public class PrivateSingleton<TPrivateSingleton> : CustomMonoBehaviour where TPrivateSingleton : CustomMonoBehaviour
    {
        protected static TPrivateSingleton _instance;

        protected static void InitializeInstance()
        {
            if (_instance == null)
            {
                // Only an active object of this type is found; if there is none, _instance stays
                // null.
                _instance = FindObjectOfType(typeof(TPrivateSingleton)) as TPrivateSingleton;
            }
        }

        /// <summary>
        /// When an instance already exists, the newer copy destroys its own object.
        /// </summary>
        protected virtual void DestroyIfNeeded()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// This runs in Start, so for a short time during Awake both copies exist.
        /// </summary>
        protected virtual void Start()
        {
            InitializeInstance();

            DestroyIfNeeded();
        }
    }

    /// <summary>
    /// NEVER make a Singleton's field/property "private", singleton shouldn't be tampered with.
    /// Use this type of singleton only for class instances "sealed" for easier inheritance management.
    /// </summary>
    public class Singleton<TSingleton> : PrivateSingleton<TSingleton> where TSingleton : CustomMonoBehaviour
    {
        // Don't have to clog the code with _StaticHealthInstance = Singleton<StaticHealth>.Instance etc.:
        public static TSingleton Instance
        {
            // Each access searches the scene again until an instance is found.
            get
            {
                InitializeInstance();
                return _instance;
            }
        }
    }

    /// <summary>
    /// Just a version of the above singleton but designed to self-replace when there is a clash
    /// between another singleton instance produced first.
    /// </summary>
    public class SubstitutablePrivateSingleton<TSubstitutableSingleton> : PrivateSingleton<TSubstitutableSingleton> where TSubstitutableSingleton : CustomMonoBehaviour
    {
        /// <summary>
        /// Here the older instance is destroyed instead, and this survivor becomes the instance.
        /// </summary>
        protected override void DestroyIfNeeded()
        {
            if (_instance != null && _instance != this)
            {
                // Destroy takes effect only at the end of the frame, so a lookup would still find
                // the older instance; the survivor is assigned directly.
                Destroy(_instance.gameObject);

                _instance = this as TSubstitutableSingleton;
            }
        }
    }

    /// <summary>
    /// Just a version of the above singleton but designed to self-replace when there is a clash
    /// between another singleton instance produced first.
    /// </summary>
    public class SubstitutableSingleton<TSubstitutableSingleton> : Singleton<TSubstitutableSingleton> where TSubstitutableSingleton : CustomMonoBehaviour
    {
        protected override void DestroyIfNeeded()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(_instance.gameObject);

                _instance = this as TSubstitutableSingleton;
            }
        }
    }
}
