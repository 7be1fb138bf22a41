/*
 * Public, with only the three usual constructors (empty, message, message plus inner exception)
 * and no data of its own, so callers can tell it apart only by its type.
 */
using System;

namespace TrignoControlUtility_API.Utility.Exceptions
{
    public class MissingResourceException : Exception
    {
        public MissingResourceException()
        {
        }

        public MissingResourceException(string message) : base(message)
        {
        }

        public MissingResourceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
