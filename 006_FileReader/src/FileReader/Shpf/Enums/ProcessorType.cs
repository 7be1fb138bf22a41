namespace FileReader.Shpf.Enums;

/// <summary>
/// This byte is in the Base File Header (offset 8) of any SHPF file created by an SHPF writer.
/// </summary>
public enum ProcessorType : byte
{
    Unknown = 0,
    /// <summary>
    /// Each value is the ASCII code of the header byte, so a byte read from offset 8 casts
    /// directly.
    /// </summary>
    Intel = (byte)'6', // 0x36
    DEC = (byte)'U',   // 0x55
    MIPS = (byte)'V',  // 0x56
    Android = (byte)'W',// 0x57
    Nucleus = (byte)'X',// 0x58
    BaseStation = (byte)'Y'// 0x59
}
