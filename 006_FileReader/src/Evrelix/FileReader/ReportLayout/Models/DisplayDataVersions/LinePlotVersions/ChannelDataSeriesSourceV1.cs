/*
 * Version 1 JSON shape for a channel-based data series source. It carries only a single-value
 * metric setting, which ConvertToLatestModelVersion passes to ChannelDataSeriesSource.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.LinePlotVersions;

public class ChannelDataSeriesSourceV1 : VersionedPolymorphicJsonModel<IDataSeriesSource>
{
    public ChannelDataSeriesSourceV1() : base(1, 0) { }

    public SingleValueMetricSetting MetricSetting { get; set; }

    internal override IDataSeriesSource ConvertToLatestModelVersion()
    {
        return new ChannelDataSeriesSource(MetricSetting);
    }
}
