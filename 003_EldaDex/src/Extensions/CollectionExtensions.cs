using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaDex.Extensions;

public static class CollectionExtensions
{
    /// <summary>
    /// Adds the item unless the collection already holds it.
    /// </summary>
    public static void AddIfNotContains<T>(this ICollection<T> collection, T item)
    {
        if (!collection.Contains(item)) collection.Add(item);
    }

    /// <summary>
    /// Removes every item that matches the predicate.
    /// </summary>
    public static void RemoveWhere<T>(this ICollection<T> collection, Func<T, bool> predicate)
    {
        foreach (var item in collection.Where(predicate).ToList()) collection.Remove(item);
    }
}
