namespace FileReader.Shpf.Enums;

/// <summary>
/// Values of a component's DIOSettings byte.
/// </summary>
public enum DIOSettings : byte
{
    DIO_0_or_2 = 0,
    DIO_1_or_3 = 1,
    DIO_2_or_3 = 2,
    DIO_all_same = 3
}
