using System;
using System.Collections.Generic;

namespace Sakura.Core
{
    public static class GenericListExtension
    {
        private static readonly Random _rnd = new Random();

        /// <summary>
        /// Shuffles a generic list
        /// </summary>
        /// <param name="list"></param>
        /// <typeparam name="T"></typeparam>
        public static void ShuffleList<T>(this List<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                // Next(0, n) already returns below n, so the modulo leaves k unchanged.
                int k = _rnd.Next(0, n) % n;
                n--;
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
        /// <summary>
        /// Randomly shuffles the instance.
        /// So if you call this you must call this again if your planning to respawn the board.
        /// </summary>
        public static List<TValue> GetShuffledList<TValue>(this List<TValue> list)
            where TValue : ICloneable
        {
            // Shuffles a deep copy, leaving the input list in its order.
            List<TValue> toReturn = list.GetDeepClone();
            // Randimize the list
            int n = toReturn.Count;
            while (n > 1)
            {
                int k = _rnd.Next(0, n) % n;
                n--;
                TValue value = toReturn[k];
                toReturn[k] = toReturn[n];
                toReturn[n] = value;
            }

            return toReturn;
        }

        /// <summary>
        /// Gets a deep copy of a ICloneable List.
        /// </summary>
        /// <typeparam name="TValue">Generic Object type.</typeparam>
        /// <returns>Deep copy of the list.</returns>
        public static List<TValue> GetDeepClone<TValue>(this List<TValue> list)
            where TValue : ICloneable
        {
            List<TValue> returnList = new List<TValue>();

            foreach (TValue t in list)
            {
                TValue clonedValue = (TValue) t.Clone();
                returnList.Add(clonedValue);
            }

            return returnList;
        }

        /// <summary>
        /// Gets the last element in the list.
        /// If the list is empty returns default.
        /// </summary>
        /// <typeparam name="TValue">The List generic type.</typeparam>
        /// <returns>The last element of the list.</returns>
        public static TValue GetLastElement<TValue>(this List<TValue> list)
        {
            // An empty list gives the default value, null for reference types and zero for
            // numbers.
            return list.Count < 1 ? default(TValue) : list[list.Count - 1];
        }
    }
}
