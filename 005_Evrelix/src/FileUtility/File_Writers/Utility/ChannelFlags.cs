namespace FileUtility.File_Writers.Utility;

/// <summary>
/// Bit indexes of the status flags byte (byte 50) of an SHPF channel parameter block.
/// </summary>
public static class ChannelFlags
{
    public const int LogThisChannel = 0;
    public const int DisplayChannel = 1;
}
