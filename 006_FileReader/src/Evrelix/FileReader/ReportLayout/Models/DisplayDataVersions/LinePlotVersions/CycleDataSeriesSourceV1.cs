/*
 * Version 1 JSON shape for a cycle-based data series source. Its one calculation type becomes a
 * CycleDataSeriesSource, and if the value is missing the enum's default value is used.
 */
using Evrelix.FileReader.ReportLayout.Enums;
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.LinePlotVersions;

public class CycleDataSeriesSourceV1 : VersionedPolymorphicJsonModel<IDataSeriesSource>
{
    public CycleDataSeriesSourceV1() : base(1, 1) { }

    public CalculationType CalculationType { get; set; }

    internal override IDataSeriesSource ConvertToLatestModelVersion()
    {
        return new CycleDataSeriesSource(CalculationType);
    }
}
