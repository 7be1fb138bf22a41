/*
 * Compares and applies a Centro trigger configuration on a TrignoDsConfig. NeedsReconfiguration
 * checks field by field whether the device config's trigger already equals the stored
 * configuration. ConfigureTriggers writes the stored configuration into the device config.
 */
using SolmeLix.Configurations.DataSource;

namespace EldaDex.API.Triggers;

public class CentroTriggerConfigurer(CentroTriggerConfiguration centroTriggerConfiguration) : ITriggerConfigurer
{
    private readonly CentroTriggerConfiguration _centroTriggerConfiguration = centroTriggerConfiguration;

    public bool IsStartInputTriggerEnabled => _centroTriggerConfiguration.IsStartInputTriggerEnabled;
    public bool IsStopInputTriggerEnabled => _centroTriggerConfiguration.IsStopInputTriggerEnabled;

    /// <summary>
    /// A null device config never asks for reconfiguration.
    /// </summary>
    public bool NeedsReconfiguration(TrignoDsConfig? trignoDsConfig)
    {
        // ReSharper disable once MergeIntoPattern
        if (trignoDsConfig is not null)
        {
            return !TriggersMatch(trignoDsConfig.Trigger, _centroTriggerConfiguration);
        }

        return false;
    }

    private bool TriggersMatch(SolmeLix.Utils.TrignoTrigger trigger, CentroTriggerConfiguration centroTrigger)
    {
        // True when InTrigger is null, PushButton1Start is true, or PushButton2Stop is true; in
        // those cases the start and stop output triggers are left out of the comparison.
        var isOutputDisabled = trigger.InTrigger is not { PushButton1Start: false } || trigger.InTrigger.PushButton2Stop;

        return trigger.StartTrig == centroTrigger.IsStartInputTriggerEnabled &&
               trigger.StopTrig == centroTrigger.IsStopInputTriggerEnabled &&
               trigger.EventButton1 == centroTrigger.IsEventButton1Enabled &&
               trigger.EventButton2 == centroTrigger.IsEventButton2Enabled &&
               ObjectsMatch(trigger.InTrigger, centroTrigger.InputTrigger.ToApi()) &&
               (isOutputDisabled || (ObjectsMatch(trigger.StartOutTrigger, centroTrigger.StartOutputTrigger.ToApi()) && ObjectsMatch(trigger.StopOutTrigger, centroTrigger.StopOutputTrigger.ToApi()))) &&
               ObjectsMatch(trigger.BeaconSyncTrigger, centroTrigger.BeaconSync.ToApi());
    }

    /// <summary>
    /// The start and stop flags are set after SetCentroTrigger, because that call does not take
    /// them.
    /// </summary>
    void ITriggerConfigurer.ConfigureTriggers(TrignoDsConfig dataSourceConfig)
    {
        dataSourceConfig.SetCentroTrigger(
            _centroTriggerConfiguration.InputTrigger.ToApi(),
            _centroTriggerConfiguration.StartOutputTrigger.ToApi(),
            _centroTriggerConfiguration.StopOutputTrigger.ToApi(),
            _centroTriggerConfiguration.IsEventButton1Enabled,
            _centroTriggerConfiguration.IsEventButton2Enabled,
            _centroTriggerConfiguration.BeaconSync.ToApi());
        dataSourceConfig.Trigger.SetStart(_centroTriggerConfiguration.IsStartInputTriggerEnabled);
        dataSourceConfig.Trigger.SetStop(_centroTriggerConfiguration.IsStopInputTriggerEnabled);
    }

    /// <summary>
    /// Two nulls match, one null does not, and otherwise Equals decides.
    /// </summary>
    private static bool ObjectsMatch(object? a, object? b)
    {
        return (a != null && b != null) ? a.Equals(b) : a == b;
    }
}
