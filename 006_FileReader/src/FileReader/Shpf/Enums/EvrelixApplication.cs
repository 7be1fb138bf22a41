namespace FileReader.Shpf.Enums;

/// <summary>
/// In the SHPF file format, this 8-byte integer beginning at offset 0x30 in the first
/// topology datablock shows which Evrelix product wrote the file.
/// </summary>
public enum EvrelixApplication : long
{
    Unknown = 0,
    /// <summary>
    /// Backed by long to match the 8-byte field; any other stored value casts to an unnamed member
    /// rather than failing.
    /// </summary>
    TrignoDiscover = 16,
    Trigno = 17,
    TrignoMasterBridge = 18,
    DBSM_2_5 = 19
}
