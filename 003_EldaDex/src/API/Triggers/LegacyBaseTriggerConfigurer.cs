/*
 * Holds three legacy trigger flags. It reports reconfiguration when a device config's start, stop
 * or output-armed flag differs from them, and applies all three in one SetLegacyTrigger call.
 */
using SolmeLix.Configurations.DataSource;

namespace EldaDex.API.Triggers;

public class LegacyBaseTriggerConfigurer(
    bool isStartInputTriggerEnabled,
    bool isStopInputTriggerEnabled,
    bool isOutputTriggerEnabled)
    : ITriggerConfigurer
{
    public bool IsStartInputTriggerEnabled { get; } = isStartInputTriggerEnabled;
    public bool IsStopInputTriggerEnabled { get; } = isStopInputTriggerEnabled;
    public bool IsOutputTriggerEnabled { get; } = isOutputTriggerEnabled;

    /// <summary>
    /// A null config returns false; otherwise one differing flag out of the three is enough.
    /// </summary>
    public bool NeedsReconfiguration(TrignoDsConfig? trignoDsConfig)
    {
        // ReSharper disable once MergeIntoPattern
        if (trignoDsConfig is not null)
        {
            return IsStartInputTriggerEnabled != trignoDsConfig.Trigger.StartTrig ||
                   IsStopInputTriggerEnabled != trignoDsConfig.Trigger.StopTrig ||
                   IsOutputTriggerEnabled != trignoDsConfig.Trigger.OutputArmed;
        }

        return false;
    }

    void ITriggerConfigurer.ConfigureTriggers(TrignoDsConfig dataSourceConfig)
    {
        dataSourceConfig.SetLegacyTrigger(IsStartInputTriggerEnabled, IsStopInputTriggerEnabled, IsOutputTriggerEnabled);
    }
}
