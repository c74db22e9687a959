// Stand-in for HutongGames.PlayMaker's action attributes (PlayMaker, Asset Store): editor metadata
// on actions and their fields; they change nothing at run time.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Declares the category, tooltip, hint, required-field and component-check attributes for
    /// actions; these enums hold two categories and three hints, whereas PlayMaker's have many
    /// more.
    /// </summary>
    public enum ActionCategory
    {
        Math,
        Time
    }

    public enum UIHint
    {
        Variable,
        FsmFloat,
        FsmColor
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
}
