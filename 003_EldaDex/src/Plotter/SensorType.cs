namespace EldaDex.Plotter;

/// <summary>
/// Component type numbers the plotter bridge lays out plots by. No part holds them; they are kept
/// apart from the parameter-source types (4, 5, 11, 120) the bridge names.
/// </summary>
internal static class SensorType
{
    public const int EMG = 1;
    public const int WirelessKinematic = 2;
    public const int VoltageInput = 3;
}
