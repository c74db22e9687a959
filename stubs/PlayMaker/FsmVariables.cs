// Stand-in for HutongGames.PlayMaker's variable types (PlayMaker, Asset Store): named FSM variables
// (FsmBool, FsmFloat, FsmInt, FsmString, FsmColor, FsmVector2/3, FsmGameObject), FsmOwnerDefault,
// FsmEvent and the FsmVariables collection. A variable with a Name is shared by name inside its
// FSM; one without a Name is a constant written into an action field.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>Base of the FSM variables: a name and an untyped value.</summary>
    public abstract class NamedVariable
    {
        public string Name { get; set; }

        /// <summary>True when the variable is a named FSM variable rather than a constant.</summary>
        public bool UseVariable
        {
            get { return !string.IsNullOrEmpty(Name); }
        }

        public abstract object RawValue { get; set; }

        /// <summary>A new variable with the same name and value.</summary>
        public NamedVariable Copy()
        {
            var copy = (NamedVariable)MemberwiseClone();
            return copy;
        }

        public override string ToString()
        {
            return RawValue == null ? "None" : RawValue.ToString();
        }
    }

    /// <summary>Typed FSM variable.</summary>
    public abstract class FsmVar<T> : NamedVariable
    {
        public T Value { get; set; }

        public override object RawValue
        {
            get { return Value; }
            set { Value = (T)value; }
        }
    }

    public sealed class FsmBool : FsmVar<bool>
    {
        public FsmBool() { }
        public FsmBool(string name) { Name = name; }
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public sealed class FsmFloat : FsmVar<float>
    {
        public FsmFloat() { }
        public FsmFloat(string name) { Name = name; }
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public sealed class FsmString : FsmVar<string>
    {
        public FsmString() { Value = string.Empty; }
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    public sealed class FsmColor : FsmVar<Color>
    {
        public FsmColor() { }
        public static implicit operator FsmColor(Color value) { return new FsmColor { Value = value }; }
    }

    public sealed class FsmVector3 : FsmVar<Vector3>
    {
        public FsmVector3() { }
        public FsmVector3(string name) { Name = name; }
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    public sealed class FsmGameObject : FsmVar<GameObject>
    {
        public FsmGameObject() { }
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>An action's target GameObject: the FSM's owner, or a given one.</summary>
    public sealed class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; }

        /// <summary>Targets the FSM's owner.</summary>
        public FsmOwnerDefault() { }

        /// <summary>Targets <paramref name="target"/>.</summary>
        public FsmOwnerDefault(GameObject target)
        {
            OwnerOption = OwnerDefaultOption.SpecifyGameObject;
            GameObject = target;
        }
    }

    /// <summary>An FSM event, identified by its name.</summary>
    public sealed class FsmEvent
    {
        /// <summary>Raised by the FSM when every action of the active state has finished.</summary>
        public static readonly FsmEvent Finished = new FsmEvent("FINISHED");

        public string Name { get; private set; }

        public FsmEvent(string name)
        {
            Name = name;
        }

        public static FsmEvent GetFsmEvent(string name)
        {
            return name == Finished.Name ? Finished : new FsmEvent(name);
        }

        public static implicit operator FsmEvent(string name) { return name == null ? null : GetFsmEvent(name); }

        public override string ToString() { return Name; }
    }

    /// <summary>The named variables of one FSM.</summary>
    public sealed class FsmVariables
    {
        private readonly List<NamedVariable> _variables = new List<NamedVariable>();

        public IEnumerable<NamedVariable> All
        {
            get { return _variables; }
        }

        /// <summary>Adds <paramref name="variable"/> (it must have a Name; a same-named one is replaced). Returns it.</summary>
        public T Add<T>(T variable) where T : NamedVariable
        {
            if (!variable.UseVariable)
            {
                throw new ArgumentException("An FSM variable needs a name.");
            }
            _variables.RemoveAll(v => v.Name == variable.Name);
            _variables.Add(variable);
            return variable;
        }

        public FsmBool AddBool(string name, bool value = false) { return Add(new FsmBool(name) { Value = value }); }
        public FsmFloat AddFloat(string name, float value = 0f) { return Add(new FsmFloat(name) { Value = value }); }
        public FsmVector3 AddVector3(string name, Vector3 value) { return Add(new FsmVector3(name) { Value = value }); }

        /// <summary>The variable called <paramref name="name"/>, or null.</summary>
        public NamedVariable FindVariable(string name)
        {
            return _variables.Find(v => v.Name == name);
        }

        public FsmBool GetFsmBool(string name) { return FindVariable(name) as FsmBool; }
        public FsmFloat GetFsmFloat(string name) { return FindVariable(name) as FsmFloat; }
        public FsmVector3 GetFsmVector3(string name) { return FindVariable(name) as FsmVector3; }
    }
}
