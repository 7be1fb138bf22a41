/*
 * Returns the list itself when non-null, otherwise a new empty List<object>.
 */
using System.Collections.Generic;

namespace IxdaVik.Extensions
{
    public static class ListExtensions
    {
        public static System.Collections.IList EmptyIfDefault(this System.Collections.IList self)
        {
            return self != null ? self : new List<object>();
        }
    }
}
