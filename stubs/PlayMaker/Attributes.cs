// Stand-in for HutongGames.PlayMaker's action attributes (PlayMaker, Asset Store): editor metadata
// on actions and their fields; they change nothing at run time.
using System;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory
    {
        Animation,
        Animator,
        Audio,
        Color,
        Debug,
        GameObject,
        Logic,
        Math,
        StateMachine,
        Time,
        Transform,
        Vector3
    }

    public enum UIHint
    {
        None,
        TextArea,
        Behaviour,
        Script,
        Method,
        Coroutine,
        Variable,
        Tag,
        Layer,
        Description,
        Comment,
        ScriptComponent,
        FsmFloat,
        FsmInt,
        FsmBool,
        FsmString,
        FsmVector2,
        FsmVector3,
        FsmGameObject,
        FsmColor,
        FsmEvent,
        Animation,
        AnimatorBool,
        AnimatorFloat
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public string Category { get; private set; }
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public string Text { get; private set; }
        public TooltipAttribute(string text) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TitleAttribute : Attribute
    {
        public string Text { get; private set; }
        public TitleAttribute(string text) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHint Hint { get; private set; }
        public UIHintAttribute(UIHint hint) { Hint = hint; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public Type[] Types { get; private set; }
        public CheckForComponentAttribute(params Type[] types) { Types = types; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }
        public HasFloatSliderAttribute(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
    }
}
