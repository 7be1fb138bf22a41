/*
 * Gives a trial the ITriggerConfigurer that sets up its triggers.
 */
using EldaDex.API.Triggers;

namespace EldaDex.API.StreamContext.TrialConfiguration;

public interface ITriggeredTrialConfiguration
{
    ITriggerConfigurer TriggerConfigurer { get; }
}
