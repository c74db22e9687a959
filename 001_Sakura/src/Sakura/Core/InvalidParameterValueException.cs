/*
 * Exception that keeps a caller's message and returns it from ToString instead of the standard
 * exception text.
 */
using System;

namespace Sakura.Core
{
    public class InvalidParameterValueException : System.Exception
    {
        private readonly string _errorMessage;

        public InvalidParameterValueException(string errorMessage)
        {
            _errorMessage = errorMessage;
        }

        /// <summary>
        /// No base constructor receives the text, so Message keeps its default and only ToString
        /// returns errorMessage.
        /// </summary>
        public override string ToString()
        {
            return _errorMessage;
        }
    }
}
