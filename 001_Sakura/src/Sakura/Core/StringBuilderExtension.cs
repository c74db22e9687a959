/*
 * Extension methods for StringBuilder. Clear empties a builder and releases its spare capacity.
 * The Append overloads add two to eight strings in order in a single call. StringExtension and
 * FPSCounter use these overloads to combine text from several parts.
 */
using System.Text;

namespace Sakura.Core
{
	public static class StringBuilderExtension 
	{
		public static void Clear(this StringBuilder value)
		{
			value.Length = 0;
			// Length is set to zero first because Capacity cannot be set below the current Length.
			value.Capacity = 0;
		}

        /// <summary>
        /// No built-in Append takes two strings, so a call with two strings binds to this one; a
        /// null argument appends nothing, as with StringBuilder.Append.
        /// </summary>
        public static void Append(this StringBuilder value, string toAppend, string toAppend2)
        {
            // These overloads return void, so unlike the built-in Append they cannot be chained.
            value.Append(toAppend);
            value.Append(toAppend2);
        }

        public static void Append(this StringBuilder value, string toAppend, string toAppend2, string toAppend3)
        {
            value.Append(toAppend);
            value.Append(toAppend2);
            value.Append(toAppend3);
        }

        public static void Append(this StringBuilder value, string toAppend, string toAppend2, string toAppend3, string toAppend4)
        {
            value.Append(toAppend);
            value.Append(toAppend2);
            value.Append(toAppend3);
            value.Append(toAppend4);
        }

        public static void Append(this StringBuilder value, string toAppend, string toAppend2, string toAppend3, string toAppend4, string toAppend5)
        {
            value.Append(toAppend);
            value.Append(toAppend2);
            value.Append(toAppend3);
            value.Append(toAppend4);
            value.Append(toAppend5);
        }

        public static void Append(this StringBuilder value, string toAppend, string toAppend2, string toAppend3, string toAppend4, string toAppend5, string toAppend6)
        {
            value.Append(toAppend);
            value.Append(toAppend2);
            value.Append(toAppend3);
            value.Append(toAppend4);
            value.Append(toAppend5);
            value.Append(toAppend6);
        }

        public static void Append(this StringBuilder value, string toAppend, string toAppend2, string toAppend3, string toAppend4, string toAppend5, string toAppend6, string toAppend7)
        {
            value.Append(toAppend);
            value.Append(toAppend2);
            value.Append(toAppend3);
            value.Append(toAppend4);
            value.Append(toAppend5);
            value.Append(toAppend6);
            value.Append(toAppend7);
        }

        public static void Append(this StringBuilder value, string toAppend, string toAppend2, string toAppend3, string toAppend4, string toAppend5, string toAppend6, string toAppend7, string toAppend8)
        {
            value.Append(toAppend);
            value.Append(toAppend2);
            value.Append(toAppend3);
            value.Append(toAppend4);
            value.Append(toAppend5);
            value.Append(toAppend6);
            value.Append(toAppend7);
            value.Append(toAppend8);
        }
    }
}
