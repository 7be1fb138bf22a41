/*
 * Version 1 JSON shape for an aggregate metric source: an id, a list of placeholder channel ids,
 * an int color and a name, passed in that order to AggregateMetricSource.
 */
using FileReader.Json;
using System;
using System.Collections.Generic;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.AggregateVersions;

public class AggregateMetricSourceV1 : VersionedPolymorphicJsonModel<IMetricSource>
{
    public AggregateMetricSourceV1() : base(1, 2) { }

    public Guid Id { get; set; }
    public List<Guid> PlaceholderChannelIds { get; set; }
    public int Color { get; set; }
    public string Name { get; set; }

    internal override IMetricSource ConvertToLatestModelVersion()
    {
        return new AggregateMetricSource(Id, PlaceholderChannelIds, Color, Name);
    }
}
