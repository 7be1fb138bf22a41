/*
 * Exception type for a rejected state transition, with constructors taking a message and
 * optionally an inner exception; it adds no members.
 */
using System;

namespace EldaDex.Exceptions
{
    public class InvalidStateTransitionException : Exception
    {
        public InvalidStateTransitionException(string message)
            : base(message)
        {
        }

        public InvalidStateTransitionException(string message, Exception innerException)
                    : base(message, innerException)
        {
        }
    }
}
