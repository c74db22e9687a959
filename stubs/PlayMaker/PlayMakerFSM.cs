// Stand-in for PlayMaker's PlayMakerFSM component (PlayMaker, Asset Store): the MonoBehaviour that
// owns and runs one Fsm. The FSM enters its start state in Start (or at the first event sent to it
// before that), is updated from Update/LateUpdate, exits its state when disabled and starts again
// from the start state when re-enabled (variables keep their values). Events and SetState calls
// are ignored while the component is not active and enabled. A copy made by Instantiate gets its
// own copy of the original's graph and variables on first use (see Fsm.CloneFor).
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>Runs one PlayMaker FSM on its GameObject.</summary>
public class PlayMakerFSM : MonoBehaviour
{
    /// <summary>
    /// Graphs by id. The id is the one serialized field, so a copy made by Instantiate finds the
    /// original's graph here and makes its own copy of it on first use.
    /// </summary>
    private static readonly Dictionary<int, Fsm> Graphs = new Dictionary<int, Fsm>();
    private static int _nextId;

    [SerializeField] private int _fsmId;
    [NonSerialized] private Fsm _fsm;
    [NonSerialized] private bool _startCalled;

    /// <summary>The FSM (host-facing: build the graph through it).</summary>
    public Fsm Fsm
    {
        get
        {
            if (_fsm == null || !ReferenceEquals(_fsm.Owner, this))
            {
                Graphs.TryGetValue(_fsmId, out Fsm source);
                if (source == null)
                {
                    _fsm = new Fsm();
                    _fsm.Bind(this);
                }
                else
                {
                    _fsm = ReferenceEquals(source.Owner, this) ? source : source.CloneFor(this);
                }
                _fsmId = ++_nextId;
                Graphs[_fsmId] = _fsm;
            }
            return _fsm;
        }
    }

    public string FsmName
    {
        get { return Fsm.Name; }
        set { Fsm.Name = value; }
    }

    public FsmVariables FsmVariables
    {
        get { return Fsm.Variables; }
    }

    public void SendEvent(string eventName)
    {
        if (isActiveAndEnabled)
        {
            Fsm.Event(eventName);
        }
    }

    public void SetState(string stateName)
    {
        if (isActiveAndEnabled)
        {
            Fsm.SetState(stateName);
        }
    }

    private void Awake()
    {
        _ = Fsm;
    }

    private void OnDestroy()
    {
        Graphs.Remove(_fsmId);
    }

    private void Start()
    {
        _startCalled = true;
        Fsm.Start();
    }

    private void OnEnable()
    {
        if (_startCalled)
        {
            Fsm.Start();
        }
    }

    private void OnDisable()
    {
        Fsm.Stop();
    }

    private void Update()
    {
        Fsm.Update();
    }

    private void LateUpdate()
    {
        Fsm.LateUpdate();
    }
}
