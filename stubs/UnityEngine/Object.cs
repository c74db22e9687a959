// Stand-in for UnityEngine.Object (Unity engine): instance ids, names, Unity's "fake null" for
// destroyed objects, Destroy at the end of the frame, Instantiate, FindObjectOfType(s) and
// DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. A destroyed object compares equal to null.</summary>
    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value ?? "";

        /// <summary>True while the object exists (not destroyed).</summary>
        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a), bNull = !Alive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        /// <summary>
        /// GetHashCode returns a positive id counted up from 1 in creation order. Unity also hashes
        /// on the instance ID, but objects created at runtime there get negative IDs, so hash
        /// values from this stub differ from Unity's.
        /// </summary>
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        #region Destroy

        /// <summary>Destroys the object at the end of the frame (or after <paramref name="t"/> seconds).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!Alive(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(go)) return;
            go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        #endregion

        #region Instantiate

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        #endregion

        #region Find

        /// <summary>All live objects of the type; components only on active GameObjects.</summary>
        private static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return EngineLoop.ScriptableObjects.Where(s => Alive(s) && type.IsInstanceOfType(s)).ToList();
            if (type == typeof(GameObject))
                return EngineLoop.Objects.Where(g => Alive(g) && g.activeInHierarchy).ToList();
            return EngineLoop.Objects.Where(g => Alive(g) && g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => Alive(c) && type.IsInstanceOfType(c)).ToList();
        }

        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();

        #endregion
    }
}
