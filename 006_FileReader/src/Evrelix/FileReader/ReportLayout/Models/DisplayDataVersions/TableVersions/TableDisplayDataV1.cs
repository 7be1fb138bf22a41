/*
 * Version 1 JSON shape for table display data, holding metric source bindings and column
 * definitions but no title. Both lists go unchanged into TableDisplayData.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System.Collections.Generic;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.TableVersions;

public class TableDisplayDataV1 : VersionedPolymorphicJsonModel<IDisplayData>
{
    public TableDisplayDataV1() : base(1, 4) { }

    public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; set; }

    public IReadOnlyList<ITableColumn> Columns { get; set; }

    internal override IDisplayData ConvertToLatestModelVersion()
    {
        return new TableDisplayData(MetricSourceBindings, Columns);
    }
}
