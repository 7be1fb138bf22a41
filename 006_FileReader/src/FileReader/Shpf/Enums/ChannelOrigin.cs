namespace FileReader.Shpf.Enums;

/// <summary>
/// An enumerator indicating what position a channel holds instreaming.
/// </summary>
public enum ChannelOrigin : byte
{
    /// <summary>
    /// Unknown is 0, the default for a byte, so an origin that was never set reads as Unknown.
    /// </summary>
    Unknown = 0x00,
    /// <summary>
    /// Enum indicating that the channel is coming from a platform such as Trigno which is recorded from the Trigno 
    /// base and operates on the RF(Radio Frequency) layer.
    /// </summary>
    Rf = 0x01,
    /// <summary>
    /// Enum indicating that the channel is coming from a sensor which communicates on another platform such as USB,
    /// Bluetooth, or Wifi.
    /// <para>Example: API-4000 </para>
    /// </summary>
    Link = 0x02,
    /// <summary>
    /// Enum indicating that the channel is coming from a simulated component.
    /// </summary>
    Simulated = 0x03,

    /// <summary>
    /// Enum indicating that the channel is coming from a composite of another channel or channels.
    /// </summary>
	Composite = 0x04
}
