namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading an event marker group
/// </summary>
public interface IFileEventMarkerGroup
{
    /// <summary>
    /// Gets an event marker group's group guid
    /// </summary>
    Guid GroupGuid { get; }
    
    /// <summary>
    /// Gets or sets an event marker group's name
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets or sets an event marker group's expanded value
    /// </summary>
    bool IsExpanded { get; set; }

    /// <summary>
    /// Gets or sets an event marker group's marker ids
    /// </summary>
    IEnumerable<Guid> MarkerIds { get; set; }
}
