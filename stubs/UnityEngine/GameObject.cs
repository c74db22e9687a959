// Stand-in for UnityEngine.GameObject (Unity engine): a named, tagged, activatable node that holds
// components; AddComponent runs Awake/OnEnable, SetActive runs OnEnable/OnDisable down the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A node of the scene: a Transform plus components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal int sceneHandle;
        private string objectName;
        private bool active = true;
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        /// <summary>Creates the object with its Transform; registered and given the current scene.</summary>
        internal GameObject(string name, bool withTransform)
        {
            objectName = name ?? "";
            sceneHandle = SceneManagement.SceneManager.HandleForNewObjects;
            if (withTransform) Attach(new Transform());
            EngineLoop.Objects.Add(this);
        }

        internal override string GetName() => objectName;
        internal override void SetName(string value) => objectName = value ?? "";

        public Transform transform => transformComponent;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => ActiveInTree && !transformComponent.root.gameObject.isAsset;

        /// <summary>Active itself and all its parents (prefab assets included).</summary>
        internal bool ActiveInTree =>
            active && !destroyed && (transformComponent?.parent == null || transformComponent.parent.gameObject.ActiveInTree);

        public bool CompareTag(string t) => tag == t;

        /// <summary>Activates or deactivates; OnEnable/OnDisable run on what changes state in the hierarchy.</summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineLoop.HierarchyActivationChanged(this, was);
        }

        #region Components

        /// <summary>Adds a component without any lifecycle message (used by AddComponent and Instantiate).</summary>
        internal void Attach(Component c)
        {
            c.owner = this;
            if (c is Transform t)
            {
                transformComponent = t;
                components.Insert(0, t);
            }
            else components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
            }
            if (type == typeof(Transform)) return transformComponent;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineLoop.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => Alive(c) && c is T).Cast<T>().ToArray();

        /// <summary>This object and its descendants, depth first (inactive ones only if asked).</summary>
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !ActiveInTree) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Descendants(includeInactive))
                    yield return g;
        }

        #endregion

        #region Find

        #endregion
    }
}
