/*
 * Attribute that stores a method name, a button label, a use-value switch and reflection binding
 * flags. Every shorter constructor chains into the four-argument one.
 */
using System.Reflection;
using UnityEngine;

namespace Sakura.Core.Tools
{
    public class InspectorMethodAttribute : PropertyAttribute
    {
        public string methodName;

        public string buttonName;

        public bool useValue;

        public BindingFlags flags;

        /// <summary>
        /// Instance | Public matches only public instance methods under reflection, so other
        /// methods need explicit flags.
        /// </summary>
        public InspectorMethodAttribute(string methodName, string buttonName, bool useValue, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public)
        {
            this.methodName = methodName;
            this.buttonName = buttonName;
            this.useValue = useValue;
            this.flags = flags;
        }

        /// <summary>
        /// The useParameterBelow argument is stored as useValue, and methodName doubles as the
        /// button label.
        /// </summary>
        public InspectorMethodAttribute(string methodName, bool useParameterBelow, BindingFlags flags) : this(methodName, methodName, useParameterBelow, flags) { }

        public InspectorMethodAttribute(string methodName, bool useParameterBelow) : this(methodName, methodName, useParameterBelow, BindingFlags.Instance | BindingFlags.Public) { }

        /// <summary>
        /// Overloads without a bool pass false for useValue.
        /// </summary>
        public InspectorMethodAttribute(string methodName, string buttonName, BindingFlags flags) : this(methodName, buttonName, false, flags) { }

        public InspectorMethodAttribute(string methodName, string buttonName) : this(methodName, buttonName, false, BindingFlags.Instance | BindingFlags.Public) { }

        public InspectorMethodAttribute(string methodName, BindingFlags flags) : this(methodName, methodName, false, flags) { }

        public InspectorMethodAttribute(string methodName) : this(methodName, methodName, false, BindingFlags.Instance | BindingFlags.Public) { }
    }
}
