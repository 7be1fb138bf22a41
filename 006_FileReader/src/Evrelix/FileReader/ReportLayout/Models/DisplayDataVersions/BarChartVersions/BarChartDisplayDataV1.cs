/*
 * Version 1 JSON shape for bar chart display data: a title, a list of metric bindings, a data
 * series source and two visibility flags. ConvertToLatestModelVersion passes all five unchanged to
 * BarChartDisplayData, and flags absent from the JSON stay false.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System.Collections.Generic;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.BarChartVersions;

public class BarChartDisplayDataV1 : VersionedPolymorphicJsonModel<IDisplayData>
{
    public BarChartDisplayDataV1() : base(1, 3) { }

    public DisplayNameTitle Title { get; set; }

    public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; set; }

    public IDataSeriesSource DataSeriesSource { get; set; }

    public bool ShowXAxis { get; set; }
    public bool ShowLegend { get; set; }

    internal override IDisplayData ConvertToLatestModelVersion()
    {
        return new BarChartDisplayData(Title, MetricSourceBindings, DataSeriesSource, ShowXAxis, ShowLegend);
    }
}
