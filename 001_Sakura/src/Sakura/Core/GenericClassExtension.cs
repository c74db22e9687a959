using System;


namespace Sakura.Core
{
    public static class GenericClassExtension
    {
        /// <summary>
        /// Gets a deep copy of the instance.
        /// </summary>
        /// <typeparam name="T">Type of class that is cloning.</typeparam>
        /// <param name="thisClass">The main class instance.</param>
        /// <returns>A Deep Copy of the Instance.</returns>
        public static T GetClone<T>(this T thisClass) where T : class, ICloneable
        {
            // The copy is only as deep as the type's own Clone.
            return (T) thisClass.Clone();
        }
    }
}
