// Stand-in for UnityEngine's Animator (Unity engine): no clips are drawn; the parameters set on it
// (bool, int, float, trigger) and the state asked for with Play are kept for the game to read back,
// and a trigger that leads to a clip (as the scene's controller has it) raises the clip's animation
// events, each calling its function on the object's scripts at its time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    /// <summary>Keeps parameters by name; setting an unknown parameter adds it.</summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, (AnimatorControllerParameterType type, float value)> values =
            new Dictionary<string, (AnimatorControllerParameterType, float)>();
        /// <summary>The animation events of the clip each trigger leads to.</summary>
        private readonly Dictionary<string, List<(float time, string function)>> clipEvents = new Dictionary<string, List<(float, string)>>();

        /// <summary>The state last started with Play (or "" if none).</summary>
        public string CurrentState { get; private set; } = "";

        private void Set(string name, AnimatorControllerParameterType type, float value) => values[name] = (type, value);
        private float Get(string name) => values.TryGetValue(name, out var v) ? v.value : 0f;

        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public bool GetBool(string name) => Get(name) != 0f;
        /// <summary>Sets the trigger; one that leads to a clip is taken at once and the clip's events are raised at their times.</summary>
        public void SetTrigger(string name)
        {
            Set(name, AnimatorControllerParameterType.Trigger, 1f);
            if (!clipEvents.TryGetValue(name, out var events) || !isActiveAndEnabled) return;
            // The transition takes the trigger and plays the clip, whose events call their functions.
            Set(name, AnimatorControllerParameterType.Trigger, 0f);
            CurrentState = name;
            foreach ((float time, string function) in events)
                foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
                    if (EngineLoop.FindMethod(script.GetType(), function) != null) script.Invoke(function, time);
        }

        /// <summary>Host-facing: the trigger leads to a clip with these animation events (as the controller asset would).</summary>
        public void AddClip(string trigger, params (float time, string function)[] events) => clipEvents[trigger] = events.ToList();
        public void ResetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 0f);
    }
}
