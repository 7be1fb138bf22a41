using EldaDex.Models.Interfaces;
using SolmeLix.Transforms;
using Plotter.Enums;
using Plotter.Models;
using ThresholdDirection = SolmeLix.Transforms.TransformThreshold.ThresholdDirection;

namespace EldaDex.Models;

/// <summary>
/// Event marker threshold parameters.
/// </summary>
public class MasterBridgeThresholdParameters : IMasterBridgeThresholdParameters
{
    /// <summary>
    /// Instantiate an instance of a <see cref="MasterBridgeThresholdParameters"/>.
    /// </summary>
    /// <param name="channelGuid">The channel for the threshold algorithm to target.</param>
    /// <param name="name">A name of the marker (applied to marker 1).</param>
    /// <param name="marker1name">The name prefix of marker 1.</param>
    /// <param name="marker2name">The name prefix of marker 2.</param>
    /// <param name="threshold">The threshold value to use for the algorithm.</param>
    /// <param name="debounceTime">The debounce time value to use for the algorithm.</param>
    /// <param name="thresholdDirection">The <see cref="ThresholdDirection"/> to use for the algorithm.</param>
    /// <param name="offset">The marker 1 time offset to use for the algorithm.</param>
    /// <param name="generatePairs">Whether to generate pairs from the created markers.</param>
    /// <param name="eventCount">The event count to target for the algorithm.</param>
    /// <param name="rangeSelection">Whether to range select from markers.</param>
    /// <param name="startTime">The start time to threshold on.</param>
    /// <param name="endTime">The end time to threshold on.</param>
    /// <param name="isGlobal">Whether the threshold is global for all channels.</param>
    /// <param name="channels">The channel guid list if the threshold is global.</param>
    public MasterBridgeThresholdParameters(
        Guid channelGuid,
        string name,
        string marker1name,
        string marker2name,
        double threshold,
        double debounceTime,
        ThresholdDirection thresholdDirection,
        double offset,
        bool generatePairs,
        int eventCount,
        bool rangeSelection,
        double startTime,
        double endTime, 
        bool isGlobal,
        IEnumerable<Guid> channels)
    {
        // All values are stored as given, with no validation of ranges, such as the start time
        // preceding the end time.
        ChannelGuid = channelGuid;
        Name = name;
        Marker1Name = marker1name;
        Marker2Name = marker2name;
        Threshold = threshold;
        DebounceTime = debounceTime;
        ThresholdDirection = thresholdDirection;
        Offset = offset;
        GeneratePairs = generatePairs;
        EventCount = eventCount;
        RangeSelection = rangeSelection;
        StartTime = startTime;
        EndTime = endTime;
        IsGlobal = isGlobal;
        // The channel sequence is stored by reference, not copied, so a lazily evaluated source is
        // re-enumerated on each use.
        Channels = channels;
    }

    /// <summary>
    /// Instantiate an instance of a <see cref="MasterBridgeThresholdParameters"/>.
    /// </summary>
    /// <param name="plotterThresholdParameters">The source threshold parameters to copy.</param>
    public MasterBridgeThresholdParameters(IPlotterThresholdParameters plotterThresholdParameters)
        : this(
              plotterThresholdParameters.ChannelGuid,
              plotterThresholdParameters.Name,
              plotterThresholdParameters.Marker1Name,
              plotterThresholdParameters.Marker2Name,
              plotterThresholdParameters.Threshold,
              plotterThresholdParameters.DebounceTime,
              (ThresholdDirection)plotterThresholdParameters.ThresholdDirection,
              plotterThresholdParameters.Offset,
              plotterThresholdParameters.GeneratePairs,
              plotterThresholdParameters.EventCount,
              plotterThresholdParameters.RangeSelection,
              plotterThresholdParameters.StartTime,
              plotterThresholdParameters.EndTime,
              plotterThresholdParameters.IsGlobal,
              plotterThresholdParameters.Channels)
    {
    }

    public Guid ChannelGuid { get; }
    public string Name { get; }
    public string Marker1Name { get; }
    public string Marker2Name { get; }
    public double Threshold { get; }
    public double DebounceTime { get; }
    public ThresholdDirection ThresholdDirection { get; }
    /// <summary>
    /// This explicit Plotter-enum ThresholdDirection is an auto-property that the constructors
    /// never assign, so it always holds the enum's default value, independent of the public
    /// ThresholdDirection.
    /// </summary>
    global::Plotter.Enums.ThresholdDirection IPlotterThresholdParameters.ThresholdDirection { get; }
    public double Offset { get; }
    public bool GeneratePairs { get; }
    public int EventCount { get; }
    public bool RangeSelection { get; }
    public double StartTime { get; }
    public double EndTime { get; }
    public bool IsGlobal { get; }
    public IEnumerable<Guid> Channels { get; }
}
