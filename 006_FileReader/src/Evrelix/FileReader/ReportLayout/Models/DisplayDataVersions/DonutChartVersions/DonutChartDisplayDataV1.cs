/*
 * Version 1 JSON shape for donut chart display data: a title, a list of metric bindings and a
 * single-value metric setting, converted into DonutDisplayData with the same three values.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System.Collections.Generic;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.DonutChartVersions;

public class DonutChartDisplayDataV1 : VersionedPolymorphicJsonModel<IDisplayData>
{
    public DonutChartDisplayDataV1() : base(1, 5) { }

    public DisplayNameTitle Title { get; set; }

    public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; set; }

    public SingleValueMetricSetting MetricSetting { get; set; }

    internal override IDisplayData ConvertToLatestModelVersion()
    {
        return new DonutDisplayData(Title, MetricSourceBindings, MetricSetting);
    }
}
