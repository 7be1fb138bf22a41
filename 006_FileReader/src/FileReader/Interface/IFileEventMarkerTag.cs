namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading an event marker tag
/// </summary>
public interface IFileEventMarkerTag
{
    /// <summary>
    /// The guid of the tag
    /// </summary>
    Guid TagGuid { get; }
    
    /// <summary>
    /// the name of the tag
    /// </summary>
    string Name { get; set; }
    
    /// <summary>
    /// Whether the tag can be edited or not
    /// </summary>
    bool Editable { get; set; }
}
