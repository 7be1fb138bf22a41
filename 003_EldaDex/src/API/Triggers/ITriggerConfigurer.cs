/*
 * Reports whether start and stop input triggers are enabled, checks whether a TrignoDsConfig needs
 * reconfiguring, and applies triggers from inside this assembly.
 */
using SolmeLix.Configurations.DataSource;

namespace EldaDex.API.Triggers;

public interface ITriggerConfigurer
{
    bool IsStartInputTriggerEnabled { get; }
    bool IsStopInputTriggerEnabled { get; }
    bool NeedsReconfiguration(TrignoDsConfig trignoDsConfig);
    internal void ConfigureTriggers(TrignoDsConfig dataSourceConfig);
}
