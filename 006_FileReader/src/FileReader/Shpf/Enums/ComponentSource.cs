namespace FileReader.Shpf.Enums;

/// <summary>
/// In the SHPF file format, this byte at offset 48 in the 104-byte trial header
/// indicates the source of trial data.  RF represents one type of data, while LINK
/// represents another.
/// </summary>
public enum ComponentSource : byte
{
    /// <summary>
    /// Zero is the default for an unset or unrecognised source byte; values map directly onto the
    /// header byte, so they must stay within byte range.
    /// </summary>
    Unknown = 0,
    Rf = 1,
    Link = 2,
    Simulated = 3,
    Composite = 4,
    System = 5,
    AeriScope = 6
}
