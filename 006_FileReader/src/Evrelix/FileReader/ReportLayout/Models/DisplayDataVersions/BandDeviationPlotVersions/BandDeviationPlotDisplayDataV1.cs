/*
 * Version 1 JSON shape for band deviation plot display data: a title and one metric source
 * binding, turned into a BandDeviationPlotDisplayData by ConvertToLatestModelVersion.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.BandDeviationPlotVersions;

public class BandDeviationPlotDisplayDataV1 : VersionedPolymorphicJsonModel<IDisplayData>
{
    public BandDeviationPlotDisplayDataV1() : base(1, 2) { }

    public DisplayNameTitle Title { get; set; }

    public MetricSourceBinding MetricSourceBinding { get; set; }

    internal override IDisplayData ConvertToLatestModelVersion()
    {
        return new BandDeviationPlotDisplayData(Title, MetricSourceBinding);
    }
}
