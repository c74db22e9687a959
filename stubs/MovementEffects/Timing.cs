// Stand-in for MovementEffects' Timing (More Effective Coroutines, Asset Store): a coroutine runner
// for IEnumerator<float> coroutines. A yield of float.NaN resumes next frame; a yield of a time t
// resumes once Timing.LocalTime >= t. The runner lives on a DontDestroyOnLoad GameObject
// ("Movement Effects") and ticks from UnityEngine.EngineLoop.FrameUpdate (Update, FixedUpdate,
// SlowUpdate segments) and EngineLoop.LateFrameUpdate (LateUpdate segment). In SlowUpdate a
// one-frame yield waits 1/7 s instead (timed waits end on the first frame at or after their time,
// so a loop of WaitForSeconds(1f) counts whole seconds without drift). A coroutine runs its first
// step inside RunCoroutine, as MEC does.
// An exception thrown by a coroutine is logged and ends that coroutine only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>The update loop a coroutine runs in.</summary>
    public enum Segment
    {
        Update,
        FixedUpdate,
        LateUpdate,
        SlowUpdate,
        RealtimeUpdate,
        EndOfFrame
    }

    /// <summary>Identifies one coroutine started with <see cref="Timing.RunCoroutine(IEnumerator{float})"/>.</summary>
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int Id;

        internal CoroutineHandle(int id)
        {
            Id = id;
        }

        public bool Equals(CoroutineHandle other) { return Id == other.Id; }
        public override bool Equals(object other) { return other is CoroutineHandle h && h.Id == Id; }
        public override int GetHashCode() { return Id; }
        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) { return a.Id == b.Id; }
        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) { return a.Id != b.Id; }
    }

    /// <summary>The coroutine runner.</summary>
    public class Timing : MonoBehaviour
    {
        #region Fields
        /// <summary>What a one-frame yield waits in the SlowUpdate segment (seconds of local time).</summary>
        public const float SlowUpdateTime = 1f / 7f;

        private sealed class Routine
        {
            public int Id;
            public IEnumerator<float> Body;
            public Segment Segment;
            public string Tag;
            public double ResumeAt = double.NegativeInfinity;
            public CoroutineHandle WaitingFor;
            public bool Dead;
        }

        private static Timing _instance;
        private static int _nextId;

        private readonly List<Routine> _routines = new List<Routine>();
        private readonly Dictionary<int, Routine> _byId = new Dictionary<int, Routine>();
        private Routine _current;
        private double _localTime;
        private float _deltaTime;
        private bool _hooked;
        #endregion

        #region Static API
        /// <summary>The runner, created on first use on a DontDestroyOnLoad GameObject.</summary>
        public static Timing Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("Movement Effects");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Timing>();
                    _instance.Hook();
                }
                return _instance;
            }
        }

        /// <summary>Time since the previous tick of the segment now running.</summary>
        public static float DeltaTime
        {
            get { return Instance._deltaTime; }
        }

        /// <summary>Yield this to resume on the next frame.</summary>
        public static float WaitForOneFrame
        {
            get { return float.NaN; }
        }

        /// <summary>Yield the result to resume after <paramref name="waitTime"/> seconds of local time.</summary>
        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime))
            {
                waitTime = 0f;
            }
            return (float)(Instance._localTime + waitTime);
        }

        /// <summary>Yield the result to pause the calling coroutine until <paramref name="otherCoroutine"/> has finished or been killed.</summary>
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            var timing = Instance;
            if (timing._current != null && IsRunning(otherCoroutine) && otherCoroutine.Id != timing._current.Id)
            {
                timing._current.WaitingFor = otherCoroutine;
            }
            return float.NaN;
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return RunCoroutine(coroutine, Segment.Update, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            return RunCoroutine(coroutine, Segment.Update, tag);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            return RunCoroutine(coroutine, segment, null);
        }

        /// <summary>Starts a coroutine: its first step runs now, the rest in <paramref name="segment"/>.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            if (coroutine == null)
            {
                return default;
            }
            var timing = Instance;
            var routine = new Routine { Id = ++_nextId, Body = coroutine, Segment = segment, Tag = tag };
            timing._routines.Add(routine);
            timing._byId.Add(routine.Id, routine);
            timing.Step(routine);
            return new CoroutineHandle(routine.Id);
        }

        /// <summary>True while the coroutine of <paramref name="handle"/> is alive.</summary>
        public static bool IsRunning(CoroutineHandle handle)
        {
            return _instance != null && _instance._byId.TryGetValue(handle.Id, out var r) && !r.Dead;
        }

        /// <summary>Kills the coroutine of <paramref name="handle"/>. Returns 1 if it was running.</summary>
        public static int KillCoroutines(CoroutineHandle handle)
        {
            return _instance == null ? 0 : _instance.Kill(r => r.Id == handle.Id);
        }

        /// <summary>Kills every coroutine started with <paramref name="tag"/>.</summary>
        public static int KillCoroutines(string tag)
        {
            return _instance == null || tag == null ? 0 : _instance.Kill(r => r.Tag == tag);
        }

        #endregion

        #region Runner
        private void Hook()
        {
            if (!_hooked)
            {
                EngineLoop.FrameUpdate += OnFrameUpdate;
                EngineLoop.LateFrameUpdate += OnLateFrameUpdate;
                _hooked = true;
            }
        }

        private void Unhook()
        {
            EngineLoop.FrameUpdate -= OnFrameUpdate;
            EngineLoop.LateFrameUpdate -= OnLateFrameUpdate;
            _hooked = false;
        }

        private void OnDestroy()
        {
            Kill(r => true);
            Unhook();
            if (ReferenceEquals(_instance, this))
            {
                _instance = null;
            }
        }

        private void OnFrameUpdate()
        {
            if (!ReferenceEquals(_instance, this))
            {
                Unhook();
                return;
            }
            _deltaTime = Time.deltaTime;
            _localTime += _deltaTime;
            Tick(Segment.Update);
            Tick(Segment.FixedUpdate);
            Tick(Segment.RealtimeUpdate);
            Tick(Segment.SlowUpdate);
        }

        private void OnLateFrameUpdate()
        {
            if (ReferenceEquals(_instance, this))
            {
                Tick(Segment.LateUpdate);
                Tick(Segment.EndOfFrame);
            }
        }

        private void Tick(Segment segment)
        {
            var snapshot = _routines.ToArray();
            foreach (var routine in snapshot)
            {
                if (routine.Dead || routine.Segment != segment)
                {
                    continue;
                }
                if (routine.WaitingFor.Id != 0)
                {
                    if (IsRunning(routine.WaitingFor))
                    {
                        continue;
                    }
                    routine.WaitingFor = default;
                }
                if (_localTime >= routine.ResumeAt)
                {
                    Step(routine);
                }
            }
            _routines.RemoveAll(r => r.Dead);
        }

        private void Step(Routine routine)
        {
            var previous = _current;
            _current = routine;
            bool alive;
            try
            {
                alive = routine.Body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                alive = false;
            }
            finally
            {
                _current = previous;
            }
            if (!alive)
            {
                Remove(routine);
                return;
            }
            float value = routine.Body.Current;
            if (float.IsNaN(value))
            {
                routine.ResumeAt = routine.Segment == Segment.SlowUpdate ? _localTime + SlowUpdateTime : double.NegativeInfinity;
            }
            else
            {
                routine.ResumeAt = value;
            }
        }

        private void Remove(Routine routine)
        {
            routine.Dead = true;
            _byId.Remove(routine.Id);
        }

        private int Kill(Predicate<Routine> match)
        {
            int count = 0;
            foreach (var routine in _routines)
            {
                if (!routine.Dead && match(routine))
                {
                    Remove(routine);
                    count++;
                }
            }
            return count;
        }
        #endregion
    }
}
