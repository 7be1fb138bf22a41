using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Models;

/// <summary>
/// Where a chart takes its data series from; implementations are listed so they serialize as their
/// own type.
/// </summary>
[JsonDerivedType(typeof(ChannelDataSeriesSource))]
[JsonDerivedType(typeof(CycleDataSeriesSource))]
public interface IDataSeriesSource
{
    int Version { get; }
    DataSeriesSourceType Discriminator { get; }
}
