using System;
using System.Collections.Generic;
using SolmeLix.Transforms;
using EldaDex.API.StreamContext.DataStream;
using EldaDex.API.StreamContext.TrialConfiguration;
using EldaDex.API.Triggers;

namespace Plot_and_Store.Model.Streaming;

/// <summary>
/// A model of IDataStreamTrialConfiguration, ITransformedTrialConfiguration, ITimedTrialConfiguration,
/// ITriggeredTrialConfiguration, and IDelayedTrialConfiguration.
/// </summary>
internal class DataStreamTrialConfigModel : IDataStreamTrialConfiguration,
    ITimedTrialConfiguration, ITriggeredTrialConfiguration, ITransformedTrialConfiguration, IDelayedTrialConfiguration
{
    // It is important that this default value be set here, rather than in ShareableAPIResources
    // in order to make sure that the MasterBridge can get a valid configuration if the user doesn't go
    // through the TrialConfigurationService first, which happens whenever MatLab calls the bridge directly
    // instead of it having been called by the TrialSelectViewModel.
    public double CollectionLength { get; set; } = double.MaxValue;

    /// <summary>
    /// Triggering starts disabled, so an unconfigured stream starts without waiting for a trigger.
    /// </summary>
    public ITriggerConfigurer TriggerConfigurer { get; set; } = new DisabledTriggerConfigurer();
    public List<TransformSet> TransformConfiguration { get; } = new();

    /// <summary>
    /// Delay starts at 0, and the progress reporter may be null when nobody listens.
    /// </summary>
    public int Delay { get; set; }
    public IProgress<int> DelayProgressUpdater { get; set; }

    public virtual bool IsPreview { get; }
}
