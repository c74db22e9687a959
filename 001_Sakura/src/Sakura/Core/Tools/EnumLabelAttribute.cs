/*
 * Attribute holding one display label, placed on an enum or a field, at most once per target.
 */
using System;
using UnityEngine;

namespace Sakura.Core.Tools
{
    //Usage: [EnumLabel("Some Label")]
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = false)]
    public class EnumLabelAttribute : PropertyAttribute
    {
        public string label;

        public EnumLabelAttribute(string label)
        {
            this.label = label;
        }
    }
}
