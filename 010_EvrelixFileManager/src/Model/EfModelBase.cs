/*
 * Base for EF entities that own a collection navigation backed by a nullable HashSet field. Null
 * in that field means the navigation was not loaded. When it is null, both helpers fall back to a
 * DbContext supplied by the caller.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System.Diagnostics.CodeAnalysis;

namespace Evrelix.FileManager.Model;

public abstract class EfModelBase
{
    protected T AddRelatedEntity<T>(
        ref HashSet<T>? collection,
        Func<T> createEntityModel,
        string propertyName,
        DbContext? context = null)
    {
        // When the set is loaded, the new model is added in memory and is saved along with the
        // owner; HashSet equality rejects duplicates.
        if (collection != null)
        {
            var model = createEntityModel.Invoke();
            if (!collection.Add(model))
            {
                throw new InvalidOperationException(
                    $"Could not add a new {typeof(T).Name}. The entity was already in the collection.");
            }
            return model;
        }
        else if (context != null)
        {
            // If the set is unloaded but the owner already has a key, the model is tracked
            // directly as Added without loading the whole collection.
            if (context.Entry(this).IsKeySet)
            {
                var model = createEntityModel.Invoke();
                context.Add(model);

                return model;
            }

            throw new InvalidOperationException($"Could not add a new {typeof(T).Name}.");
        }

        // Reached when both the set and the context are null.
        throw new ArgumentNullException(nameof(context), $"You must provide a context if the {propertyName} collection isn't valid.");
    }

    protected void RemoveRelatedEntity<T>(
        [NotNull] ref HashSet<T>? collection,
        T model,
        string propertyName,
        DbContext? context = null)
    {
        // Loading the navigation named by propertyName fills the backing field, so the Remove
        // below sees the stored members; this requires a context whenever the set is null.
        if (collection == null)
        {
            context!.Entry(this).Navigations
                .Where(n => n.Metadata.Name == propertyName)
                .Single()
                .Load();
        }

        collection!.Remove(model);
    }
}
