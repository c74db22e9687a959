// Stand-in for UnityEngine.MonoBehaviour and its coroutines (Unity engine): StartCoroutine with
// nested IEnumerator/Coroutine yields, yield null, WaitForSeconds (scaled time), WaitForEndOfFrame,
// AsyncOperation; Invoke/InvokeRepeating by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of the game's scripts.</summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();

        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public double At;
            public float Repeat;
        }

        #region Coroutines

        /// <summary>Runs the routine up to its first yield now, then once per frame as its yields allow.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.Where(c => c.Owner == (object)this).ToList()) co.Stop();
        }

        /// <summary>Resumes every coroutine whose yield is satisfied (end-of-frame ones only when asked).</summary>
        internal static void TickCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Done) continue;
                if (co.Ready(endOfFrame)) co.Advance();
            }
            coroutines.RemoveAll(c => c.Done);
        }

        internal static void ClearAll()
        {
            coroutines.Clear();
            invocations.Clear();
        }

        #endregion

        #region Invoke

        public void Invoke(string methodName, float time) => invocations.Add(new Invocation
        {
            Owner = this, Method = methodName, At = Time.timeAsDouble + Math.Max(0f, time), Repeat = -1f
        });

        public void InvokeRepeating(string methodName, float time, float repeatRate) => invocations.Add(new Invocation
        {
            Owner = this, Method = methodName, At = Time.timeAsDouble + Math.Max(0f, time), Repeat = repeatRate
        });

        public void CancelInvoke() => invocations.RemoveAll(i => i.Owner == (object)this);
        public void CancelInvoke(string methodName) => invocations.RemoveAll(i => i.Owner == (object)this && i.Method == methodName);
        public bool IsInvoking(string methodName) => invocations.Any(i => i.Owner == (object)this && i.Method == methodName);

        internal static void TickInvokes()
        {
            foreach (Invocation inv in invocations.OrderBy(i => i.At).ToList())
            {
                if (inv.At > Time.timeAsDouble + 1e-6 || !invocations.Contains(inv)) continue;
                if (!Alive(inv.Owner)) { invocations.Remove(inv); continue; }
                if (inv.Repeat > 0f) inv.At += inv.Repeat;
                else invocations.Remove(inv);
                MethodInfo m = EngineLoop.FindMethod(inv.Owner.GetType(), inv.Method);
                if (m == null) Debug.LogError($"Trying to Invoke method: {inv.Owner.GetType().Name}.{inv.Method} couldn't be called.");
                else EngineLoop.Call(inv.Owner, m);
            }
        }

        #endregion
    }

    /// <summary>Base of the objects a coroutine can yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private int yieldFrame;
        private double resumeAt;
        internal bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        internal void Stop() => Done = true;

        internal bool Ready(bool endOfFrame)
        {
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.timeAsDouble + 1e-6 >= resumeAt;
                case Coroutine c: return !endOfFrame && c.Done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > yieldFrame;
            }
        }

        /// <summary>Runs until the next yield that must wait.</summary>
        internal void Advance()
        {
            while (!Done)
            {
                // Here a coroutine keeps running while its owner's game object is inactive, as
                // long as Object.Alive holds for the owner. Unity stops a behaviour's coroutines
                // when its game object is deactivated.
                if (stack.Count == 0 || !Object.Alive(Owner)) { Done = true; return; }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Done = true;
                    return;
                }
                if (Done) return;
                if (!moved) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws) resumeAt = Time.timeAsDouble + ws.Seconds;
                return;
            }
        }
    }

    /// <summary>Waits that many seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    /// <summary>Resumes at the end of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
