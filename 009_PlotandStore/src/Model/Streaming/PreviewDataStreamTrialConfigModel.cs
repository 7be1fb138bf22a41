namespace Plot_and_Store.Model.Streaming;

/// <summary>
/// A model of IDataStreamTrialConfiguration, ITransformedTrialConfiguration, ITimedTrialConfiguration,
/// ITriggeredTrialConfiguration, and IDelayedTrialConfiguration, configured for preview streaming.
/// </summary>
internal class PreviewDataStreamTrialConfigModel : DataStreamTrialConfigModel
{
    /// <summary>
    /// Identical to the normal configuration except that it reports preview mode to the stream.
    /// </summary>
    public override bool IsPreview => true;
}
