/*
 * Exception type for initialization failures. The parameterless constructor supplies the fixed
 * message "Initialization failed"; the others pass a message and an inner exception to the base.
 */
using System;

namespace EldaDex.Exceptions
{
    internal class InitializationFailureException : Exception
    {
        public InitializationFailureException()
            : base("Initialization failed")
        {

        }
        public InitializationFailureException(string message)
                    : base(message)
        {

        }

        public InitializationFailureException(string message, Exception innerException)
                    : base(message, innerException)
        {
        }
    }
}
