// Stand-in for HutongGames.PlayMaker's Fsm, FsmState, FsmTransition and FsmStateAction (PlayMaker,
// Asset Store): a small finite state machine runtime. States hold actions; entering a state calls
// OnEnter of its actions in order; each frame OnUpdate/OnLateUpdate run for the actions not yet
// finished; once every action of the active state has called Finish(), the FSM sends FINISHED
// (checked right after entering and then once per frame). An event follows the active state's
// transition for it, else a global transition; the old state's actions get OnExit.
// Host-facing construction: AddState, AddTransition, AddGlobalTransition, StartState, Variables.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>Goes from the state that has it (or any state, when global) to ToState on EventName.</summary>
    public sealed class FsmTransition
    {
        public string EventName { get; set; }
        public string ToState { get; set; }
    }

    /// <summary>A state: its actions and its outgoing transitions.</summary>
    public sealed class FsmState
    {
        public string Name { get; set; }
        public Fsm Fsm { get; internal set; }
        public FsmStateAction[] Actions { get; set; } = new FsmStateAction[0];
        public List<FsmTransition> Transitions { get; } = new List<FsmTransition>();

        /// <summary>True when every action has finished.</summary>
        public bool Finished
        {
            get { return Array.TrueForAll(Actions, a => a.Finished || !a.Enabled); }
        }
    }

    /// <summary>Base of every FSM action.</summary>
    public abstract class FsmStateAction
    {
        public bool Enabled { get; set; } = true;
        public Fsm Fsm { get; internal set; }
        public FsmState State { get; internal set; }
        public bool Finished { get; private set; }

        /// <summary>Sets the defaults of the fields (as the editor does when the action is added). Not called at run time.</summary>
        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnExit() { }

        /// <summary>Marks the action as finished: it gets no more updates in this state visit.</summary>
        public void Finish()
        {
            Finished = true;
        }

        internal void Begin()
        {
            Finished = false;
        }

        public void LogWarning(string text) { Debug.LogWarning(Describe(text)); }

        private string Describe(string text)
        {
            return (Fsm != null ? Fsm.Name + " : " : string.Empty) + (State != null ? State.Name + " : " : string.Empty) + GetType().Name + " : " + text;
        }

        internal FsmStateAction CloneRaw()
        {
            return (FsmStateAction)MemberwiseClone();
        }
    }

    /// <summary>The state machine of a <see cref="PlayMakerFSM"/>.</summary>
    public sealed class Fsm
    {
        #region Fields
        private const int MaxTransitionsPerCall = 100;
        private PlayMakerFSM _owner;
        private int _stateVersion;
        private bool _finishedSent;
        private int _depth;

        public string Name { get; set; } = "FSM";
        public string StartState { get; set; }
        public List<FsmState> States { get; } = new List<FsmState>();
        public List<FsmTransition> GlobalTransitions { get; } = new List<FsmTransition>();
        public FsmVariables Variables { get; } = new FsmVariables();
        public FsmState ActiveState { get; private set; }
        public bool Started { get; private set; }
        #endregion

        #region Properties
        public PlayMakerFSM Owner
        {
            get { return _owner; }
        }

        public GameObject GameObject
        {
            get { return _owner == null ? null : _owner.gameObject; }
        }

        #endregion

        #region Construction (host-facing)
        /// <summary>Adds a state with its actions. The first state added is the start state unless StartState is set.</summary>
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            var state = new FsmState { Name = name, Fsm = this, Actions = actions ?? new FsmStateAction[0] };
            foreach (var action in state.Actions)
            {
                action.Fsm = this;
                action.State = state;
            }
            States.Add(state);
            if (StartState == null)
            {
                StartState = name;
            }
            return state;
        }

        /// <summary>Adds a transition from state <paramref name="from"/> to state <paramref name="to"/> on <paramref name="eventName"/>.</summary>
        public FsmTransition AddTransition(string from, string eventName, string to)
        {
            var state = GetState(from);
            if (state == null)
            {
                throw new ArgumentException("No state " + from + " in FSM " + Name);
            }
            var transition = new FsmTransition { EventName = eventName, ToState = to };
            state.Transitions.Add(transition);
            return transition;
        }

        public FsmState GetState(string name)
        {
            return States.Find(s => s.Name == name);
        }
        #endregion

        #region Running
        internal void Bind(PlayMakerFSM owner)
        {
            _owner = owner;
        }

        /// <summary>Enters the start state (if not started yet).</summary>
        public void Start()
        {
            if (Started)
            {
                return;
            }
            Started = true;
            var start = GetState(StartState);
            if (start != null)
            {
                SwitchState(start);
            }
        }

        /// <summary>Exits the active state and stops.</summary>
        public void Stop()
        {
            if (ActiveState != null)
            {
                ExitState(ActiveState);
            }
            ActiveState = null;
            Started = false;
            _stateVersion++;
        }

        public void Update()
        {
            if (ActiveState == null)
            {
                return;
            }
            int version = _stateVersion;
            foreach (var action in ActiveState.Actions)
            {
                if (action.Enabled && !action.Finished)
                {
                    action.OnUpdate();
                    if (version != _stateVersion)
                    {
                        return;
                    }
                }
            }
            CheckFinished();
        }

        public void LateUpdate()
        {
            if (ActiveState == null)
            {
                return;
            }
            int version = _stateVersion;
            foreach (var action in ActiveState.Actions)
            {
                if (action.Enabled && !action.Finished)
                {
                    action.OnLateUpdate();
                    if (version != _stateVersion)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>Sends <paramref name="eventName"/> to this FSM.</summary>
        public void Event(string eventName)
        {
            if (!Started)
            {
                Start();
            }
            FsmTransition transition = null;
            if (ActiveState != null)
            {
                transition = ActiveState.Transitions.Find(t => t.EventName == eventName);
            }
            if (transition == null)
            {
                transition = GlobalTransitions.Find(t => t.EventName == eventName);
            }
            if (transition != null)
            {
                var to = GetState(transition.ToState);
                if (to == null)
                {
                    Debug.LogWarning("FSM " + Name + ": no state " + transition.ToState);
                    return;
                }
                SwitchState(to);
            }
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                Event(fsmEvent.Name);
            }
        }

        /// <summary>Goes to state <paramref name="stateName"/> directly.</summary>
        public void SetState(string stateName)
        {
            if (!Started)
            {
                Start();
            }
            var state = GetState(stateName);
            if (state != null)
            {
                SwitchState(state);
            }
        }

        /// <summary>The owner, or the GameObject given by <paramref name="ownerDefault"/>.</summary>
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
            {
                return GameObject;
            }
            return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
        }

        private void SwitchState(FsmState to)
        {
            if (_depth > MaxTransitionsPerCall)
            {
                Debug.LogError("FSM " + Name + ": too many transitions in one call (loop?) at " + to.Name);
                return;
            }
            _depth++;
            try
            {
                if (ActiveState != null)
                {
                    ExitState(ActiveState);
                }
                _stateVersion++;
                int version = _stateVersion;
                ActiveState = to;
                _finishedSent = false;
                foreach (var action in to.Actions)
                {
                    action.Fsm = this;
                    action.State = to;
                    action.Begin();
                }
                foreach (var action in to.Actions)
                {
                    if (action.Enabled)
                    {
                        action.OnEnter();
                        if (version != _stateVersion)
                        {
                            return;
                        }
                    }
                }
                CheckFinished();
            }
            finally
            {
                _depth--;
            }
        }

        private void ExitState(FsmState state)
        {
            foreach (var action in state.Actions)
            {
                if (action.Enabled)
                {
                    action.OnExit();
                }
            }
        }

        private void CheckFinished()
        {
            if (ActiveState != null && !_finishedSent && ActiveState.Finished)
            {
                _finishedSent = true;
                Event(FsmEvent.Finished.Name);
            }
        }
        #endregion

        #region Cloning
        /// <summary>
        /// A copy of this FSM for <paramref name="owner"/> (used when a GameObject holding a
        /// PlayMakerFSM is instantiated): variables copied; actions copied field by field, with
        /// named variables pointed at the copy's variables of the same name, constants copied, and
        /// GameObject references to the source owner or its children pointed at the same path
        /// under the new owner.
        /// </summary>
        internal Fsm CloneFor(PlayMakerFSM owner)
        {
            var copy = new Fsm { Name = Name, StartState = StartState };
            copy._owner = owner;
            foreach (var variable in Variables.All)
            {
                var v = variable.Copy();
                RemapObject(v, owner);
                copy.Variables.Add(v);
            }
            foreach (var state in States)
            {
                var actions = Array.ConvertAll(state.Actions, a => CloneAction(a, copy, owner));
                var newState = copy.AddState(state.Name, actions);
                foreach (var t in state.Transitions)
                {
                    newState.Transitions.Add(new FsmTransition { EventName = t.EventName, ToState = t.ToState });
                }
            }
            copy.StartState = StartState;
            foreach (var t in GlobalTransitions)
            {
                copy.GlobalTransitions.Add(new FsmTransition { EventName = t.EventName, ToState = t.ToState });
            }
            return copy;
        }

        private FsmStateAction CloneAction(FsmStateAction source, Fsm copy, PlayMakerFSM owner)
        {
            var action = source.CloneRaw();
            for (var type = action.GetType(); type != null && type != typeof(FsmStateAction); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(action);
                    if (value is NamedVariable variable)
                    {
                        field.SetValue(action, CloneVariable(variable, copy, owner));
                    }
                    else if (value is FsmOwnerDefault ownerDefault)
                    {
                        field.SetValue(action, new FsmOwnerDefault
                        {
                            OwnerOption = ownerDefault.OwnerOption,
                            GameObject = ownerDefault.GameObject == null ? null : (FsmGameObject)CloneVariable(ownerDefault.GameObject, copy, owner)
                        });
                    }
                    else if (value is GameObject go)
                    {
                        field.SetValue(action, Remap(go, owner));
                    }
                }
            }
            return action;
        }

        private NamedVariable CloneVariable(NamedVariable variable, Fsm copy, PlayMakerFSM owner)
        {
            if (variable.UseVariable)
            {
                var shared = copy.Variables.FindVariable(variable.Name);
                if (shared != null)
                {
                    return shared;
                }
            }
            var constant = variable.Copy();
            RemapObject(constant, owner);
            return constant;
        }

        private void RemapObject(NamedVariable variable, PlayMakerFSM owner)
        {
            if (variable is FsmGameObject fsmGameObject && fsmGameObject.Value != null)
            {
                fsmGameObject.Value = Remap(fsmGameObject.Value, owner);
            }
        }

        /// <summary>Maps the source owner (or a GameObject under it) to the same path under the new owner.</summary>
        private GameObject Remap(GameObject go, PlayMakerFSM owner)
        {
            if (go == null || _owner == null || owner == null)
            {
                return go;
            }
            Transform sourceRoot = _owner.transform;
            var path = new List<int>();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t == sourceRoot)
                {
                    Transform target = owner.transform;
                    for (int i = path.Count - 1; i >= 0 && target != null; i--)
                    {
                        target = path[i] < target.childCount ? target.GetChild(path[i]) : null;
                    }
                    return target != null ? target.gameObject : go;
                }
                path.Add(t.GetSiblingIndex());
            }
            return go;
        }
        #endregion
    }
}
