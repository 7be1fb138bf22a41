namespace FileUtility.File_Writers.Utility;

/// <summary>
/// Bit indexes of the trigger properties byte (byte 49) of the SHPF fixed header.
/// </summary>
public static class TriggerBits
{
    public const int HasStartTrigger = 0;
    public const int HasStopTrigger = 1;
    public const int IsTrigger24Bit = 2;
    public const int IsStartTriggerSet = 3;
    public const int IsStopTriggerSet = 4;
}
