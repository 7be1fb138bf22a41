/*
 * Lists the metrics table column kinds; members have no explicit values, so each is numbered by
 * its position, with Unknown at zero as the default.
 */
namespace Evrelix.FileReader.MetricsTable.Enums;

public enum FileColumnType
{
    Unknown,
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
    Description,
    StartTime,
    EndTime,
    MinAll,
    MaxAll,
    MinX,
    MaxX,
    MinY,
    MaxY,
    MinZ,
    MaxZ,
    Integration,
    Distance,
    Average,
    Peaks,
    Algorithm,
    AlgorithmInputs,
}
