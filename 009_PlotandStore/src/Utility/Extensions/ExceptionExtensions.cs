/*
 * Walks an exception and its chain of inner exceptions recursively, returning true if any link is
 * a TException.
 */
using System;

namespace Plot_and_Store.Utility.Extensions
{
    internal static class ExceptionExtensions
    {
        public static bool ContainsExceptionType<TException>(this Exception ex)
        {
            if (ex == null) return false;
            if (ex is TException) return true;
            return ContainsExceptionType<TException>(ex.InnerException);
        }
    }
}
