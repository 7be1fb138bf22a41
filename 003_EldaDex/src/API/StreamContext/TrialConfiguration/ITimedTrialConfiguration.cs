/*
 * A CollectionLength equal to NON_TIMED_COLLECTION_LENGTH, which is double.MaxValue, marks a
 * collection with no set length.
 */
namespace EldaDex.API.StreamContext.TrialConfiguration;

public interface ITimedTrialConfiguration
{
    public const double NON_TIMED_COLLECTION_LENGTH = double.MaxValue;
    double CollectionLength { get; }
}
