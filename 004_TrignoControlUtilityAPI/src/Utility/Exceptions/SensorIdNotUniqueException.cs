/*
 * Adds no members beyond the three usual constructors (empty, message, message plus inner
 * exception), so catch blocks can tell it apart only by its type.
 */
using System;

namespace TrignoControlUtility_API.Utility.Exceptions
{
    internal class SensorIdNotUniqueException : Exception
    {
        public SensorIdNotUniqueException()
        {
        }

        public SensorIdNotUniqueException(string message) : base(message)
        {
        }

        public SensorIdNotUniqueException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
