/*
 * Copies hash sets. GetDeepClone adds a Clone() of each element, while GetClone adds the same
 * references. Both build the new set with the default equality comparer rather than the source's,
 * so elements that compare equal under it collapse into one entry.
 */
using System;
using System.Collections.Generic;

namespace Sakura.Core
{
    public static class GenericHashSetExtension
    {
        public static HashSet<TValue> GetDeepClone<TValue>(this HashSet<TValue> hashset)
            where TValue : ICloneable
        {
            HashSet<TValue> returnHashSet = new HashSet<TValue>();

            foreach (TValue t in hashset)
            {
                TValue clonedValue = (TValue) t.Clone();
                returnHashSet.Add(clonedValue);
            }

            return returnHashSet;
        }

        public static HashSet<TValue> GetClone<TValue>(this HashSet<TValue> hashset)
        {
            HashSet<TValue> returnHashSet = new HashSet<TValue>();

            foreach (TValue t in hashset)
            {
                returnHashSet.Add(t);
            }

            return returnHashSet;
        }
    }
}
