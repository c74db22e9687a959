using System;
using System.Collections.Generic;

namespace Sakura.Core
{
    public static class GenericHashSetExtension
    {
        /// <summary>
        /// Clones that compare equal collapse into one entry instead of throwing.
        /// </summary>
        public static HashSet<TValue> GetDeepClone<TValue>(this HashSet<TValue> hashset)
            where TValue : ICloneable
        {
            HashSet<TValue> returnDictionary = new HashSet<TValue>();

            foreach (TValue t in hashset)
            {
                TValue clonedValue = (TValue) t.Clone();
                returnDictionary.Add(clonedValue);
            }

            return returnDictionary;
        }

        /// <summary>
        /// Shallow copy: the same element references go into the new set.
        /// </summary>
        public static HashSet<TValue> GetClone<TValue>(this HashSet<TValue> hashset)
        {
            HashSet<TValue> returnDictionary = new HashSet<TValue>();

            foreach (TValue t in hashset)
            {
                TValue clonedValue = t;
                returnDictionary.Add(clonedValue);
            }

            return returnDictionary;
        }
    }
}
