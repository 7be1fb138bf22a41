namespace FileReader.Shpf.Enums;

/// <summary>
/// An enumeration indicating if a channel is Variable, Fixed, or Does not have Timing information.
/// </summary>
public enum ChannelTiming : byte
{
    /// <summary>
    /// Channels which have a static number of samples per frame
    /// </summary>
    Fixed = 0x01,
    /// <summary>
    /// Channels which have a dynamic number of samples per frame
    /// </summary>
    Variable = 0x02,
    /// <summary>
    /// Channels with no timing information
    /// </summary>
    None = 0x00,
    LinkTiming = Variable,
    Regular = Fixed,
    Reserved = 0x03,
    EMG = 0x04,
    COUNT = 0x05
}
