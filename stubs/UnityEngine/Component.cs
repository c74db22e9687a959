// Stand-in for UnityEngine's Component, Behaviour and ScriptableObject (Unity engine): what is
// attached to a GameObject (lookups forwarded to it) and data assets made with CreateInstance.
using System;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject owner;
        // Lifecycle state kept by EngineLoop.
        internal bool awoken, started, enabledCalled, startQueued;

        internal override string GetName() => owner?.name ?? "";
        internal override void SetName(string value) { if (owner != null) owner.name = value; }

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        /// <summary>Enabled as far as this component itself is concerned (Behaviours can be switched off).</summary>
        internal virtual bool EnabledSelf => true;

        public bool CompareTag(string t) => owner.CompareTag(t);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
    }

    /// <summary>A component that can be enabled and disabled (OnEnable/OnDisable follow).</summary>
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        internal override bool EnabledSelf => enabledField;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (value) EngineLoop.Wake(this);
                else EngineLoop.Sleep(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && Alive(this) && owner.activeInHierarchy;
    }

    /// <summary>A data asset; CreateInstance runs its Awake and OnEnable.</summary>
    public class ScriptableObject : Object
    {
        internal bool awoken, enabledCalled;

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = CreateRaw(type);
            EngineLoop.WakeAsset(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Creates and registers the instance without any message.</summary>
        internal static ScriptableObject CreateRaw(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.ScriptableObjects.Add(so);
            return so;
        }
    }
}
