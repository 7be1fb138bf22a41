/*
 * Version 1 JSON shape for a time span filter. Its start and end times, zero when missing, become
 * a TimeSpanFilter.
 */
using Evrelix.FileReader.ReportLayout.Input;
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.TwoChannelComparisonVersions;

public class TimeSpanFilterV1 : VersionedPolymorphicJsonModel<ITimeFilter>
{
    public TimeSpanFilterV1() : base(1, 0) { }

    public double StartTime { get; set; }
    public double EndTime { get; set; }

    internal override ITimeFilter ConvertToLatestModelVersion()
    {
        return new TimeSpanFilter(StartTime, EndTime);
    }
}
