/*
 * Version 1 JSON shape for a single-channel metric source: an id, one placeholder channel id and
 * an int color, passed to SingleChannelMetricSource.
 */
using FileReader.Json;
using System;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.SingleChannelVersions;

public class SingleChannelMetricSourceV1 : VersionedPolymorphicJsonModel<IMetricSource>
{
    public SingleChannelMetricSourceV1() : base(1, 0) { }

    public Guid Id { get; set; }
    public Guid PlaceholderChannelId { get; set; }
    public int Color { get; set; }

    internal override IMetricSource ConvertToLatestModelVersion()
    {
        return new SingleChannelMetricSource(Id, PlaceholderChannelId, Color);
    }
}
