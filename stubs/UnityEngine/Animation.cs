// Stand-in for UnityEngine's Animator (Unity engine): no clips are played; the parameters set on it
// (bool, int, float, trigger) and the state asked for with Play are kept for the game to read back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    /// <summary>A parameter of an animator controller.</summary>
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    /// <summary>Keeps parameters by name; setting an unknown parameter adds it.</summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, (AnimatorControllerParameterType type, float value)> values =
            new Dictionary<string, (AnimatorControllerParameterType, float)>();

        public float speed { get; set; } = 1f;
        /// <summary>The state last started with Play (or "" if none).</summary>
        public string CurrentState { get; private set; } = "";

        public AnimatorControllerParameter[] parameters => values.Select(p => new AnimatorControllerParameter
        {
            name = p.Key, type = p.Value.type
        }).ToArray();

        /// <summary>Host-facing: declares a parameter of the controller (as the controller asset would).</summary>
        public void AddParameter(string name, AnimatorControllerParameterType type, float defaultValue = 0f) =>
            values[name] = (type, defaultValue);

        private void Set(string name, AnimatorControllerParameterType type, float value) => values[name] = (type, value);
        private float Get(string name) => values.TryGetValue(name, out var v) ? v.value : 0f;

        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public bool GetBool(string name) => Get(name) != 0f;
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public int GetInteger(string name) => (int)Get(name);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public float GetFloat(string name) => Get(name);
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 1f);
        public void ResetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 0f);

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => CurrentState = stateName;
    }
}
