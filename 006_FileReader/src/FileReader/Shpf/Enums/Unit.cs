namespace FileReader.Shpf.Enums;

public enum Unit
{
    /// <summary>
    /// Values are implicit and sequential from zero; adding a unit anywhere but the end shifts the
    /// numbers of all following units.
    /// </summary>
    Unknown = 0,
    VOLTS,
    MILLIVOLTS,
    G,
    MICROTESLA,
    DEG_S,
    DEGS,
    Quaternion,
    QuaternionAccuracy,
    Orientation,
    OrientationAccuracy,
    Hz,
    Percentage,
    N_4cm2,
    N,
    Revolutions,
    g_dl,
    BPM,
    METERS_SECOND,
    METERS,
    RPM,
    RADIANS_S,
    Nm,
    WATTS,
    Amplitude,
    Kilograms,
    Cycle,
    L,
    L_min,
    mL_kg_min,
    BrPM,
    mL_min,
    Seconds
}
