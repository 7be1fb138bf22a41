namespace Plot_and_Store.Utility;

/// <summary>
/// Raw sensor type numbers, as HiddenSensorModes takes them.
/// </summary>
public enum SENSOR_TYPE
{
    MAIZE = 29,
}
