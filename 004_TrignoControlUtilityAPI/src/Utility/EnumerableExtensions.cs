/*
 * Lets callers enumerate a possibly null sequence by substituting an empty sequence for null.
 */
using System.Collections.Generic;
using System.Linq;

namespace TrignoControlUtility_API.Utility
{
    internal static class EnumerableExtensions
    {
        public static IEnumerable<T> EmptyIfDefault<T>(this IEnumerable<T> self)
        {
            return self ?? Enumerable.Empty<T>();
        }
    }
}
