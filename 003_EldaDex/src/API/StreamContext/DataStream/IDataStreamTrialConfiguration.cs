/*
 * Data stream trial settings that combine length, triggers, transforms and delay, with a preview
 * flag.
 */
using EldaDex.API.StreamContext.TrialConfiguration;

namespace EldaDex.API.StreamContext.DataStream;

public interface IDataStreamTrialConfiguration : ITimedTrialConfiguration, ITriggeredTrialConfiguration, ITransformedTrialConfiguration, IDelayedTrialConfiguration
{
    bool IsPreview { get; }
}
