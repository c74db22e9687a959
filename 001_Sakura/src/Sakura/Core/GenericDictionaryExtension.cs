using System;
using System.Collections.Generic;

namespace Sakura.Core
{
    public static class GenericDictionaryExtension
    {
        /// <summary>
        /// Gets a deep copy of a dictionary that has ICloneable contents.
        /// </summary>
        /// <param name="dictionary">The dictionary to clone.</param>
        /// <typeparam name="TKey">Generic ICloneable Key type.</typeparam>
        /// <typeparam name="TValue">Generic ICloneable Value type.</typeparam>
        /// <returns>Deep copy of the dictionary.</returns>
        public static Dictionary<TKey, TValue> GetDeepClone<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
            where TKey : ICloneable
            where TValue : ICloneable
        {
            Dictionary<TKey, TValue> returnDictionary = new Dictionary<TKey, TValue>();

            // Keys are cloned too, so cloned keys must still hash and compare equal to stay
            // distinct; duplicate clones make Add throw.
            foreach (KeyValuePair<TKey, TValue> kvp in dictionary)
            {
                TKey clonedKey = (TKey) kvp.Key.Clone();
                TValue clonedValue = (TValue) kvp.Value.Clone();
                returnDictionary.Add(clonedKey, clonedValue);
            }

            return returnDictionary;
        }

    }
}
