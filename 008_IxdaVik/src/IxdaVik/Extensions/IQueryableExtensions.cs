/*
 * Sorts queries by a property named in text, so the sort key can be chosen at run time. The four
 * public wrappers pass the matching Queryable method name to one helper, which builds the key
 * lambda and has the query's provider compose the call.
 */
using System.Linq;
using System.Linq.Expressions;

namespace IxdaVik.Extensions;

public static class IQueryableExtensions
{
    public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> query, string propertyName)
    {
        return CallOrderedQueryable<T>(query, nameof(Queryable.OrderBy), propertyName);
    }

    public static IOrderedQueryable<T> OrderByDescending<T>(this IQueryable<T> query, string propertyName)
    {
        return CallOrderedQueryable<T>(query, nameof(Queryable.OrderByDescending), propertyName);
    }

    public static IOrderedQueryable<T> ThenBy<T>(this IOrderedQueryable<T> query, string propertyName)
    {
        return CallOrderedQueryable<T>(query, nameof(Queryable.ThenBy), propertyName);
    }

    public static IOrderedQueryable<T> ThenByDescending<T>(this IOrderedQueryable<T> query, string propertyName)
    {
        return CallOrderedQueryable<T>(query, nameof(Queryable.ThenByDescending), propertyName);
    }

    public static IOrderedQueryable<T> CallOrderedQueryable<T>(this IQueryable<T> query, string methodName, string propertyName)
    {
        var parameter = Expression.Parameter(typeof(T), "x");
        // A dotted path walks nested members, so "Address.City" becomes x.Address.City; an unknown
        // member name makes Expression.PropertyOrField throw.
        var property = propertyName
            .Split('.')
            .Aggregate<string, Expression>(parameter, Expression.PropertyOrField);
        
        // The generic arguments are the element type and the key type, as Queryable's ordering
        // methods need.
        return (IOrderedQueryable<T>)query.Provider.CreateQuery(
                Expression.Call(
                        typeof(Queryable), methodName,
                        new[] { typeof(T), property.Type },
                        query.Expression, Expression.Lambda(property, parameter)));
    }
}
