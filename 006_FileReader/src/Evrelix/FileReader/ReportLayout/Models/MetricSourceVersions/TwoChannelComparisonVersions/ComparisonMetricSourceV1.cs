/*
 * Version 1 JSON shape for a metric source that compares two placeholder channels by a comparison
 * type, with its own id and an int color.
 */
using Evrelix.FileReader.ReportLayout.Enums;
using FileReader.Json;
using System;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.TwoChannelComparisonVersions;

public class ComparisonMetricSourceV1 : VersionedPolymorphicJsonModel<IMetricSource>
{
    public ComparisonMetricSourceV1() : base(1, 1) { }

    public Guid Id { get; set; }
    public Guid FirstPlaceholderChannelId { get; set; }
    public Guid SecondPlaceholderChannelId { get; set; }
    public ComparisonType ComparisonType { get; set; }
    public int Color { get; set; }

    internal override IMetricSource ConvertToLatestModelVersion()
    {
        // The constructor takes Color before ComparisonType, the reverse of the property order, so
        // keep this argument order when editing.
        return new ComparisonMetricSource(Id, FirstPlaceholderChannelId, SecondPlaceholderChannelId, Color, ComparisonType);
    }
}
