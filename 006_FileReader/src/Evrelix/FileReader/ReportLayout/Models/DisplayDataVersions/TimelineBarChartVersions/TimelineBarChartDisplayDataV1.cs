/*
 * Version 1 JSON shape for timeline bar chart display data: a title, metric source bindings and a
 * legend flag that stays false when absent. All three are passed to TimelineBarChartDisplayData.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System.Collections.Generic;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.TimelineBarChartVersions;

public class TimelineBarChartDisplayDataV1 : VersionedPolymorphicJsonModel<IDisplayData>
{
    public TimelineBarChartDisplayDataV1() : base(1, 7) { }

    public DisplayNameTitle Title { get; set; }

    public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; set; }

    public bool ShowLegend { get; set; }

    internal override IDisplayData ConvertToLatestModelVersion()
    {
        return new TimelineBarChartDisplayData(Title, MetricSourceBindings, ShowLegend);
    }
}
