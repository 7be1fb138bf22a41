/*
 * Version 1 JSON shape for comparison bar chart display data: a title, two metric source bindings
 * and one single-value metric setting. Conversion keeps the first and second bindings in their
 * order.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.BigNumberVersions;

public class ComparisonBarChartDisplayDataV1 : VersionedPolymorphicJsonModel<IDisplayData>
{
    public ComparisonBarChartDisplayDataV1() : base(1, 6) { }

    public DisplayNameTitle Title { get; set; }

    public MetricSourceBinding MetricSourceBinding1 { get; set; }

    public MetricSourceBinding MetricSourceBinding2 { get; set; }

    public SingleValueMetricSetting SingleValueMetricSetting { get; set; }

    internal override IDisplayData ConvertToLatestModelVersion()
    {
        return new ComparisonBarChartDisplayData(Title, MetricSourceBinding1, MetricSourceBinding2, SingleValueMetricSetting);
    }
}
