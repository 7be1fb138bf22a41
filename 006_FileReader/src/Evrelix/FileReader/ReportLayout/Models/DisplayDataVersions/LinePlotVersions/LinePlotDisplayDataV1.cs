/*
 * Version 1 JSON shape for line plot display data: a title, a list of metric source bindings and a
 * calculation type, passed unchanged to LinePlotDisplayData. A list absent from the JSON stays
 * null.
 */
using Evrelix.FileReader.ReportLayout.Enums;
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System.Collections.Generic;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.LinePlotVersions;

public class LinePlotDisplayDataV1 : VersionedPolymorphicJsonModel<IDisplayData>
{
    public LinePlotDisplayDataV1() : base(1, 1) { }

    public DisplayNameTitle Title { get; set; }

    public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; set; }

    public CalculationType CalculationType { get; set; }

    internal override IDisplayData ConvertToLatestModelVersion()
    {
        return new LinePlotDisplayData(Title, MetricSourceBindings, CalculationType);
    }
}
