// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime
// listeners (AddListener...) and persistent listeners (what a scene file wires in the inspector: a
// target object and a public method name, optionally with a fixed argument). Both kinds are kept as
// serialized data here (the game itself adds no runtime listeners; the host's are scene wiring), so
// an Instantiate'd clone calls its own copies of the targets (a method-group delegate on a cloned
// object is retargeted by the cloner; a lambda's captured objects are not).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// One persistent listener: a public instance method of <see cref="target"/> called by name,
    /// either with the event's arguments (or none) or with one fixed argument.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public UnityEngine.Object target;
        public string methodName;
        /// <summary>True when the call passes the fixed argument instead of the event's arguments.</summary>
        public bool hasArgument;
        public UnityEngine.Object objectArgument;
        /// <summary>A fixed non-Object argument, in invariant text form; converted to the parameter's type.</summary>
        public string valueArgument;

        internal MethodInfo Find(Type[] argTypes)
        {
            MethodInfo fallback = null;
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != methodName)
                {
                    continue;
                }
                ParameterInfo[] p = m.GetParameters();
                if (hasArgument)
                {
                    if (p.Length != 1)
                    {
                        continue;
                    }
                    Type t = p[0].ParameterType;
                    bool isObject = typeof(UnityEngine.Object).IsAssignableFrom(t);
                    if (objectArgument != null ? t.IsInstanceOfType(objectArgument)
                        : valueArgument != null ? !isObject : (isObject || !t.IsValueType))
                    {
                        return m;
                    }
                    continue;
                }
                if (p.Length == 0)
                {
                    fallback = m;
                    continue;
                }
                if (p.Length != argTypes.Length)
                {
                    continue;
                }
                bool fits = true;
                for (int i = 0; i < p.Length; i++)
                {
                    fits &= p[i].ParameterType.IsAssignableFrom(argTypes[i]);
                }
                if (fits)
                {
                    return m;
                }
            }
            return fallback;
        }

        internal void Invoke(Type[] argTypes, object[] args)
        {
            // A destroyed target is skipped, as Unity does.
            if (target == null)
            {
                return;
            }
            MethodInfo m = Find(argTypes);
            if (m == null)
            {
                throw new MissingMethodException(target.GetType().Name, methodName);
            }
            ParameterInfo[] p = m.GetParameters();
            object[] callArgs = p.Length == 0 ? null : args;
            if (hasArgument)
            {
                Type t = p[0].ParameterType;
                callArgs = new object[]
                {
                    typeof(UnityEngine.Object).IsAssignableFrom(t) || valueArgument == null ? objectArgument
                    : t == typeof(string) ? valueArgument
                    : t.IsEnum ? Enum.Parse(t, valueArgument)
                    : Convert.ChangeType(valueArgument, t, CultureInfo.InvariantCulture)
                };
            }
            try
            {
                m.Invoke(target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>Shared part of the UnityEvents: persistent calls first, then runtime listeners.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [SerializeField] private List<Delegate> _runtimeCalls;

        private List<PersistentCall> Persistent => m_PersistentCalls ??= new List<PersistentCall>();
        private List<Delegate> Runtime => _runtimeCalls ??= new List<Delegate>();

        /// <summary>The types of the arguments this event passes.</summary>
        protected abstract Type[] ArgumentTypes { get; }

        /// <summary>
        /// Host-facing (scene data): calls the public method <paramref name="methodName"/> of
        /// <paramref name="target"/> with this event's arguments, or with none if it takes none.
        /// </summary>
        public void AddPersistentListener(UnityEngine.Object target, string methodName)
        {
            AddPersistent(new PersistentCall { target = target, methodName = methodName });
        }

        private void AddPersistent(PersistentCall call)
        {
            if (ReferenceEquals(call.target, null) || call.Find(ArgumentTypes) == null)
            {
                throw new ArgumentException("No public method '" + call.methodName + "' fitting this event on "
                    + (ReferenceEquals(call.target, null) ? "null" : call.target.GetType().Name));
            }
            Persistent.Add(call);
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                Runtime.Add(call);
            }
        }

        /// <summary>Runs the persistent calls and returns the runtime listeners to call next.</summary>
        protected Delegate[] InvokePersistent(object[] args)
        {
            Delegate[] runtime = Runtime.ToArray();
            foreach (PersistentCall call in Persistent.ToArray())
            {
                call.Invoke(ArgumentTypes, args);
            }
            return runtime;
        }
    }

    /// <summary>A parameterless event.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private static readonly Type[] Args = new Type[0];
        protected override Type[] ArgumentTypes => Args;
        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            foreach (Delegate d in InvokePersistent(new object[0]))
            {
                ((UnityAction)d)();
            }
        }
    }

    /// <summary>An event with one argument.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private static readonly Type[] Args = { typeof(T0) };
        protected override Type[] ArgumentTypes => Args;
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in InvokePersistent(new object[] { arg0 }))
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
