using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Models;

/// <summary>
/// Content of a display tile. Every implementation that is serialized through this interface must
/// be listed here, or System.Text.Json will not handle it as a derived type.
/// </summary>
[JsonDerivedType(typeof(BigNumberDisplayData))]
[JsonDerivedType(typeof(LinePlotDisplayData))]
[JsonDerivedType(typeof(BandDeviationPlotDisplayData))]
[JsonDerivedType(typeof(BarChartDisplayData))]
[JsonDerivedType(typeof(TableDisplayData))]
[JsonDerivedType(typeof(DonutDisplayData))]
[JsonDerivedType(typeof(ComparisonBarChartDisplayData))]
[JsonDerivedType(typeof(TimelineBarChartDisplayData))]
public interface IDisplayData
{
    int Version { get; }
    DisplayDataType Discriminator { get; }
}
