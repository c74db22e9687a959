/*
 * A property attribute that carries an animator parameter kind and a selected integer. The
 * parameterless constructor and the field initializer both default the kind to None.
 */
using UnityEngine;

namespace Sakura.Core.Tools
{
    /// <summary>
    /// Linked to the AnimatorParameterAttributeDrawer class.
    /// </summary>
    public class AnimatorParameterAttribute : PropertyAttribute
    {
        public enum ParameterType
        {
            /// <summary>
            /// Each member except None takes its value from Unity's
            /// AnimatorControllerParameterType, so casting between the two enums keeps the kind.
            /// </summary>
            Float = AnimatorControllerParameterType.Float,
            Int = AnimatorControllerParameterType.Int,
            Bool = AnimatorControllerParameterType.Bool,
            Trigger = AnimatorControllerParameterType.Trigger,
            None = 9999
        }

        public int selectedValue;
        public AnimatorParameterAttribute() : this(ParameterType.None) { }

        public ParameterType parameterType = ParameterType.None;

        public AnimatorParameterAttribute(ParameterType parameterType)
        {
            this.parameterType = parameterType;
        }
    }
}
