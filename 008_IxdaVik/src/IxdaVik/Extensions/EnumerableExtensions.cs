/*
 * Adds sequence helpers: repeating a sequence cyclically up to a fixed length, dropping items that
 * a predicate matches against a second sequence of another type, and turning a null sequence into
 * an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaVik.Extensions;

public static class EnumerableExtensions
{
    public static IEnumerable<T> TakeCircular<T>(this IEnumerable<T> self, int count)
    {
        var toReturn = new T[count];

        for (var i = 0; i < count; i++)
        {
            // The index wraps by modulo, so three items and count 5 give items 0, 1, 2, 0, 1; an
            // empty source with a positive count makes the modulo divide by zero.
            toReturn[i] = self.ElementAt(i % self.Count());
        }
        return toReturn;
    }

    public static IEnumerable<Tfirst> Except<Tfirst, Tsecond>(
        this IEnumerable<Tfirst> first,
        IEnumerable<Tsecond> second,
        Func<Tfirst, Tsecond, bool> comparer)
    {
        return first.Where(x => second.Count(y => comparer(x, y)) == 0);
    }

    public static IEnumerable<Tfirst> Except<Tfirst, Tsecond>(
        this IEnumerable<Tfirst> first,
        IEnumerable<Tsecond> second,
        Func<Tsecond, Tfirst, bool> comparer)
    {
        // Swaps the predicate's arguments and forwards to the other overload.
        return first.Except(second, (s1, s2) => comparer(s2, s1));
    }

    public static IEnumerable<T> EmptyIfDefault<T>(this IEnumerable<T> self)
    {
        return self ?? Enumerable.Empty<T>();
    }
}
