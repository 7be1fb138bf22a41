/*
 * Maps the plotter's metrics-table column types to the column types of the metrics table file
 * reader, one row per column with the same name on both sides.
 */
using IxdaVik.Enums;
using Evrelix.FileReader.MetricsTable.Enums;
using Plotter.Enums;

namespace EldaDex.FileManagement.EnumConverters;
/// <summary>
/// Here the key is the Plotter enum and the value the file enum, the reverse of the shpf and event
/// converters, where the file-side enum comes first. No defaults are overridden, so whatever
/// EnumHelper supplies is kept.
/// </summary>
public class ColumnTypeConverter : EnumHelper<global::Plotter.Enums.ColumnType, Evrelix.FileReader.MetricsTable.Enums.FileColumnType>
{
    /// <summary>
    /// The global:: prefix names the root Plotter namespace explicitly. Each key may appear only
    /// once, because the initializer's Add throws on a duplicate when the converter is built.
    /// </summary>
    protected override Dictionary<global::Plotter.Enums.ColumnType, Evrelix.FileReader.MetricsTable.Enums.FileColumnType> Conversions { get; } = new()
    {
        { ColumnType.Pair, FileColumnType.Pair },
        { ColumnType.E1, FileColumnType.E1 },
        { ColumnType.E2, FileColumnType.E2 },
        { ColumnType.T1, FileColumnType.T1 },
        { ColumnType.T2, FileColumnType.T2 },
        { ColumnType.V1, FileColumnType.V1 },
        { ColumnType.V2, FileColumnType.V2 },
        { ColumnType.Sensor, FileColumnType.Sensor },
        { ColumnType.Channel, FileColumnType.Channel },
        { ColumnType.Units, FileColumnType.Units },
        { ColumnType.DeltaT, FileColumnType.DeltaT },
        { ColumnType.RMS, FileColumnType.RMS },
        { ColumnType.PKPK, FileColumnType.PKPK },
        { ColumnType.PeakValue, FileColumnType.PeakValue },
        { ColumnType.TPK, FileColumnType.TPK },
        { ColumnType.Integral, FileColumnType.Integral },
        { ColumnType.Description, FileColumnType.Description },
        { ColumnType.StartTime, FileColumnType.StartTime },
        { ColumnType.EndTime, FileColumnType.EndTime },
        { ColumnType.MinAll, FileColumnType.MinAll },
        { ColumnType.MaxAll, FileColumnType.MaxAll },
        { ColumnType.MinX, FileColumnType.MinX },
        { ColumnType.MaxX, FileColumnType.MaxX },
        { ColumnType.MinY, FileColumnType.MinY },
        { ColumnType.MaxY, FileColumnType.MaxY },
        { ColumnType.MinZ, FileColumnType.MinZ },
        { ColumnType.MaxZ, FileColumnType.MaxZ },
        { ColumnType.Integration, FileColumnType.Integration },
        { ColumnType.Distance, FileColumnType.Distance },
        { ColumnType.Average, FileColumnType.Average },
        { ColumnType.Peaks, FileColumnType.Peaks },
        { ColumnType.Algorithm, FileColumnType.Algorithm },
        { ColumnType.AlgorithmInputs, FileColumnType.AlgorithmInputs }
    };
}
