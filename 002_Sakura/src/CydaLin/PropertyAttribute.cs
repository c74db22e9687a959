using System;
using UnityEngine;

namespace CydaLin
{
    /// <summary>
    /// Another implementation of ClampAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class ClampAttribute : PropertyAttributeWithEditor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ClampAttribute(double min, double max) { }
    }

    /// <summary>
    /// Another implementation of DirectionAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class DirectionAttribute : PropertyAttributeWithEditor
    {
        /// <summary>
        /// Direction Attribute Constructor
        /// </summary>
        public DirectionAttribute(float length = 1f) { }
    }

    /// <summary>
    /// Another implementation of EditableAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class EditableAttribute : PropertyAttributeWithEditor
    {
        /// <summary>
        /// Editable Attribute Constructor
        /// </summary>
        public EditableAttribute(bool editMode, bool playMode) { }
    }

    /// <summary>
    /// EulerAngles implementation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class EulerAnglesAttribute : PropertyAttributeWithEditor { }

    /// <summary>
    /// GetSet Attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class GetSetAttribute : PropertyAttributeWithEditor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetSetAttribute(string propertyName) { }
    }

    /// <summary>
    /// Label attribute implemented in CydaLin.tweens.
    /// </summary>
    /// <seealso cref="CydaLin.PropertyAttributeWithEditor" />
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class LabelAttribute : PropertyAttributeWithEditor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LabelAttribute(string label) { }
    }

    /// <summary>
    /// Layer attribute from CydaLin.Tweens.
    /// </summary>
    /// <seealso cref="CydaLin.PropertyAttributeWithEditor" />
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class LayerAttribute : PropertyAttributeWithEditor { }

    /// <summary>
    /// Max Attribute for CydaLin.tweens implementation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class MaxAttribute : PropertyAttributeWithEditor
    {
        /// <summary>
        /// Constructor for maximum attribute
        /// </summary>
        public MaxAttribute(double max) { }
    }

    /// <summary>
    /// Min Attribute for CydaLin.Tweens.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class MinAttribute : PropertyAttributeWithEditor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MinAttribute(double min) { }
    }
    /// <summary>
    /// Base for decorator attributes with an editor.
    /// </summary>
    public class DecoratorAttributeWithEditor : PropertyAttribute { }

    /// <summary>
    /// property attribute for CydaLin.Tweens
    /// </summary>
    public class PropertyAttributeWithEditor : PropertyAttribute { }
}
