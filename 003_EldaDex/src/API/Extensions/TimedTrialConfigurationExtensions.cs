using EldaDex.API.StreamContext.TrialConfiguration;

namespace EldaDex.API.Extensions
{
    /// <summary>
    /// double.MaxValue marks an untimed collection. Any other length, including zero or a negative
    /// value, counts as timed.
    /// </summary>
    internal static class TimedTrialConfigurationExtensions
    {
        /// <summary>Whether the CollectionLength has been set.</summary>
        /// <remarks>
        /// We expect that this is currently <c>bool</c>-convertible from <c>(length == double.MaxValue)</c>,
        /// but reserve the right to change this in the future and set this to a default constant value.
        /// Alternately, we might support arbitray Inf-length, even without `==double.MaxValue`.
        /// </remarks>
        public static bool IsTimedCollection(this ITimedTrialConfiguration trialConfig)
            => trialConfig.CollectionLength != double.MaxValue;
    }
}
