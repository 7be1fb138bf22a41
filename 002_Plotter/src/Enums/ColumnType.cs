namespace Plotter.Enums;

/// <summary>
/// Column kinds of the metrics table; the metric columns RMS through Integral map to
/// IMetricsCalculator results.
/// </summary>
public enum ColumnType
{
    Unknown = 0,
    Pair,
    E1,
    E2,
    T1,
    T2,
    V1,
    V2,
    Sensor,
    Channel,
    Units,
    DeltaT,
    RMS,
    PKPK,
    PeakValue,
    TPK,
    Integral,
}
