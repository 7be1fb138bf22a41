using Evrelix.FileReader.ReportLayout.Input;
using FileReader.Interface;
using FileReader.Other.Tags;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.DataStream;

namespace FileReader.Shpf.Models.FileData;

/// <summary>
/// The trial-level values of a shpf file: trigger settings, record date and the data stream.
/// </summary>
public readonly struct ShpfTrialData
{
    /// <summary>
    /// One Trigno frame lasts 0.0135 s (74.074 frames a second).
    /// </summary>
    private const double FRAME_DURATION_SECONDS = 0.0135;

    public ShpfTrialData(IDataStream dataStream, ushort startTriggerOffset, ushort stopTriggerOffset, bool isStartTriggerEnabled, bool isStopTriggerEnabled, DateTime recordDate)
    {
        DataStream = dataStream;
        StartTriggerOffset = startTriggerOffset;
        StopTriggerOffset = stopTriggerOffset;
        IsStartTriggerEnabled = isStartTriggerEnabled;
        IsStopTriggerEnabled = isStopTriggerEnabled;
        RecordDate = recordDate;
    }

    public IDataStream DataStream { get; }
    public ushort StartTriggerOffset { get; }
    public ushort StopTriggerOffset { get; }
    public bool IsStartTriggerEnabled { get; }
    public bool IsStopTriggerEnabled { get; }
    public DateTime RecordDate { get; }

    /// <summary>
    /// The recorded length in seconds, from the number of frames in the data stream.
    /// </summary>
    public double CollectionLength => (DataStream?.TotalNumFrames ?? 0) * FRAME_DURATION_SECONDS;

    /// <summary>
    /// Collects the trial values; components and the side files are taken by the builders that
    /// decorate this one.
    /// </summary>
    public class ShpfFileDataBuilder : IShpfTrialBuilder
    {
        public IDataStream DataStream { get; set; }
        public ushort StartTriggerOffset { get; set; } = ushort.MaxValue;
        public ushort StopTriggerOffset { get; set; } = ushort.MaxValue;
        public bool IsStartTriggerEnabled { get; set; }
        public bool IsStopTriggerEnabled { get; set; }
        public DateTime RecordDate { get; set; }
        public string Name { set { } }
        public string Comments { set { } }
        public IEventMarkerFile EventMarkerFile { set { } }
        public IMetricsTableFile MetricsTableFile { set { } }
        public IPlotConfigurationFile PlotConfigurationFile { set { } }
        public ReportInput ReportInputFile { set { } }
        public TagFile TagFile { set { } }

        public void SetComponents(IEnumerable<IShpfInformer<IShpfComponentBuilder>> components)
        {
        }

        public ShpfTrialData BuildImmutable()
        {
            return new ShpfTrialData(DataStream, StartTriggerOffset, StopTriggerOffset, IsStartTriggerEnabled, IsStopTriggerEnabled, RecordDate);
        }
    }
}
