// Stand-in for a few of PlayMaker's stock actions (PlayMaker, Asset Store), for FSM graphs built by
// the host: SetBoolValue (sets a bool variable) and Wait (finishes after some seconds, optionally
// sending an event).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>Sets <see cref="boolVariable"/> to <see cref="boolValue"/>, then finishes (or repeats every frame).</summary>
    [ActionCategory(ActionCategory.Math)]
    public class SetBoolValue : FsmStateAction
    {
        [RequiredField, UIHint(UIHint.Variable)] public FsmBool boolVariable;
        [RequiredField] public FsmBool boolValue;
        public bool everyFrame;

        public override void OnEnter()
        {
            boolVariable.Value = boolValue.Value;
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            boolVariable.Value = boolValue.Value;
        }
    }

    /// <summary>Finishes after <see cref="time"/> seconds of game time and sends <see cref="finishEvent"/> if set.</summary>
    [ActionCategory(ActionCategory.Time)]
    public class Wait : FsmStateAction
    {
        [RequiredField] public FsmFloat time;
        public FsmEvent finishEvent;
        private float _elapsed;

        public override void OnEnter()
        {
            _elapsed = 0f;
            if (time.Value <= 0f)
            {
                Done();
            }
        }

        public override void OnUpdate()
        {
            _elapsed += Time.deltaTime;
            if (_elapsed >= time.Value)
            {
                Done();
            }
        }

        private void Done()
        {
            Finish();
            if (finishEvent != null)
            {
                Fsm.Event(finishEvent);
            }
        }
    }
}
