/*
 * Adds no members beyond the three usual constructors (empty, message, message plus inner
 * exception), so callers can tell it apart only by its type.
 */
using System;

namespace TrignoControlUtility_API.Utility.Exceptions
{
    internal class InvalidTypeException : Exception
    {
        public InvalidTypeException()
        {
        }

        public InvalidTypeException(string message) : base(message)
        {
        }

        public InvalidTypeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
