namespace FileReader.Shpf.Enums;

/// <summary>
/// Sensor type numbers held in a component's Type.
/// </summary>
public enum ComponentType
{
    EMG_Avanti_Sensor = 14,
    Avanti_MyoMuscle = 17,
    PSM_Sensor = 31,
    IM_EMG_Sensor = 32
}
