using System;
using System.Linq;

namespace Sakura.Core
{
    public static class GenericArrayExtension
    {

        public static T[] ConcatArrays<T>(this T[] array, T[] otherArray,
            bool ignoreDuplicates = false)
        {
            // Combine the inputs into a new array
            T[] arrayToReturn = new T[array.Length + otherArray.Length];
            // The first array fills the start, the second follows it in order.
            Array.Copy(array, arrayToReturn, array.Length);
            Array.Copy(otherArray, 0, arrayToReturn, array.Length, otherArray.Length);

            // Get rid of the duplicate elements
            return ignoreDuplicates ? arrayToReturn.Distinct().ToArray() : arrayToReturn;
        }
    }
}
