/*
 * String helpers for searching, counting, replacing by position or occurrence, reversing, spacing
 * out and joining text. Several helpers share one static StringBuilder, and each of them clears it
 * before use and returns a new string.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Sakura.Core
{
	public static class StringExtension
	{
        /// <summary>
        /// Shared by GetStringWithReplacedChar, Invert and every GetStringWithAppend overload; each
        /// clears it first.
        /// </summary>
        private static readonly StringBuilder _stringBuilder = new StringBuilder();

        /// <summary>
        /// True when IndexOf finds toLook anywhere under the given comparison; an empty toLook is
        /// found at index 0, so the result is true.
        /// </summary>
        public static bool Contains(this string thisString, string toLook, StringComparison comparisonType)
        {
            return thisString.IndexOf(toLook, comparisonType) >= 0;
        }

        public static bool IsNumeric(this string thisString)
        {
            // All is true for an empty string, so "" counts as numeric; a sign or a decimal point
            // makes the result false.
            return thisString.All(char.IsDigit);
        }

        /// <summary>
        /// Copies the string into the shared builder and overwrites one char; an index outside the
        /// string throws.
        /// </summary>
        public static string GetStringWithReplacedChar(this string thisString, int indexToChange, char newValue)
        {
            _stringBuilder.Clear();

            _stringBuilder.Append(thisString);
            _stringBuilder[indexToChange] = newValue;
            return _stringBuilder.ToString();
        }

        /// <summary>
        /// Replaces only every nth occurrence, at positions n, 2n and so on: "a-b-c-d" with "-",
        /// "+" and 2 gives "a-b+c-d". A value of 0 for nthOccurance throws DivideByZeroException
        /// once an occurrence is found.
        /// </summary>
        public static string Replace(this string thisString, string toLook, string toReplace, int nthOccurance)
        {
            string[] arr = thisString.Split(new[] { toLook }, StringSplitOptions.None);
            string value = string.Empty;
            // Each piece is added and then followed by its separator, except after the last piece;
            // i counts separators from 1.
            for (int i = 1; i <= arr.Length; i++)
            {
                value += arr[i - 1];
                if (i < arr.Length)
                    value += (i % nthOccurance == 0) ? toReplace : toLook;
            }
            return value;
        }

        /// <summary>
        /// Same walk as the string overload, but it splits on a char and puts back
        /// toLook.ToString() where no replacement is made.
        /// </summary>
        public static string Replace(this string thisString, char toLook, string toReplace, int nthOccurance)
        {
            string[] arr = thisString.Split(new[] { toLook });
            string value = string.Empty;
            for (int i = 1; i <= arr.Length; i++)
            {
                value += arr[i - 1];
                if (i < arr.Length)
                    value += (i % nthOccurance == 0) ? toReplace : toLook.ToString();
            }
            return value;
        }

        /// <summary>
        /// Puts a space before every uppercase letter: "myValueX" becomes "my Value X", and "HPBar"
        /// becomes " H P Bar".
        /// </summary>
        public static string FromCamelCaseToSeparated(this string thisString, bool ignoreFirstSpace = false)
        {
            string s = string.Empty;
            foreach (char x in thisString)
            {
                if (char.IsUpper(x))
                    s += " ";
                s += x;
            }
            // Drops only a single leading space, and only when one was added.
            if (ignoreFirstSpace && s.Length > 0 && s[0] == ' ')
            {
                s = s.Substring(1);
            }
            return s;
        }

        /// <summary>
        /// Inserts toAdd after every nth char, counting from the start or, when inverted, from the
        /// end: "1234567" with ',' and 3 gives "123,456,7", or "1,234,567" when inverted.
        /// </summary>
        public static string AddCharEveryNthChar(this string thisString, char toAdd, int nthOccurance,
                                                bool invertedOccurance = false)
        {
            StringBuilder sb = new StringBuilder();
            int counter = 0;

            // In inverted mode it walks backwards and builds the text reversed, then reverses it
            // back at the end.
            for (int i = invertedOccurance ? thisString.Length - 1 : 0; invertedOccurance ? i > -1 :
                                                                                            i < thisString.Length;
                    i += invertedOccurance ? -1 : 1)
            {
                sb.Append(thisString[i]);
                counter++;
                if (counter % nthOccurance == 0)
                {
                    // Skips the separator after the final char, so "123456" with 3 gives "123,456"
                    // with no trailing comma.
                    if (counter != thisString.Length)
                    {
                        sb.Append(toAdd);
                    }
                }
            }
            // An empty string skips the loop and returns ""; a value of 0 for nthOccurance throws
            // on the first char.
            return invertedOccurance ? sb.ToString().Invert() : sb.ToString();
        }

        /// <summary>
        /// Reverses the string one char at a time into the shared builder.
        /// </summary>
        public static string Invert(this string thisString)
        {
            _stringBuilder.Clear();

            for (int i = thisString.Length - 1; i > -1; i--)
            {
                _stringBuilder.Append(thisString[i]);
            }
            return _stringBuilder.ToString();
        }

        #region StringBuilder Appends
        /// <summary>
        /// Joins the strings in order through the shared builder; IntExtension uses this overload
        /// to put a "0" before a single-digit hour.
        /// </summary>
        public static string GetStringWithAppend(this string thisString, string s2)
        {
            _stringBuilder.Clear();

            _stringBuilder.Append(thisString);
            _stringBuilder.Append(s2);

            return _stringBuilder.ToString();
        }

        public static string GetStringWithAppend(this string thisString, string s2, string s3)
        {
            _stringBuilder.Clear();

            _stringBuilder.Append(thisString);
            _stringBuilder.Append(s2, s3);

            return _stringBuilder.ToString();
        }

        public static string GetStringWithAppend(this string thisString, string s2, string s3, string s4)
        {
            _stringBuilder.Clear();

            _stringBuilder.Append(thisString);
            _stringBuilder.Append(s2, s3, s4);

            return _stringBuilder.ToString();
        }

        public static string GetStringWithAppend(this string thisString, string s2, string s3, string s4, string s5)
        {
            _stringBuilder.Clear();

            _stringBuilder.Append(thisString);
            _stringBuilder.Append(s2, s3, s4, s5);

            return _stringBuilder.ToString();
        }

        public static string GetStringWithAppend(this string thisString, string s2, string s3, string s4,
                                                 string s5, string s6)
        {
            _stringBuilder.Clear();

            _stringBuilder.Append(thisString);
            _stringBuilder.Append(s2, s3, s4, s5, s6);

            return _stringBuilder.ToString();
        }

        public static string GetStringWithAppend(this string thisString, string s2, string s3, string s4,
                                                 string s5, string s6, string s7)
        {
            _stringBuilder.Clear();

            _stringBuilder.Append(thisString);
            _stringBuilder.Append(s2, s3, s4, s5, s6, s7);

            return _stringBuilder.ToString();
        }

        public static string GetStringWithAppend(this string thisString, string s2, string s3, string s4,
                                                 string s5, string s6, string s7, string s8)
        {
            _stringBuilder.Clear();

            _stringBuilder.Append(thisString);
            _stringBuilder.Append(s2, s3, s4, s5, s6, s7, s8);

            return _stringBuilder.ToString();
        }
        #endregion

        public static int AmountOfTimesCharRepeatsInString(this string thisString, char toLook)
        {
            // Escape makes the char match itself literally, so '.' or '*' counts only that char;
            // for a single char the matches give a plain count.
            return Regex.Matches(thisString, Regex.Escape(toLook.ToString())).Count;
        }
    }
}
