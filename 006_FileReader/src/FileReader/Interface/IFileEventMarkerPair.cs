namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading an event marker pair
/// </summary>
public interface IFileEventMarkerPair
{
    /// <summary>
    /// Gets an event marker pair's pair guid
    /// </summary>
    Guid EventMarkerPairGuid { get; }

    /// <summary>
    /// Gets or sets an event marker pair's name
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets or sets an event marker pair's description
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// the event marker pair's expanded status
    /// </summary>
    bool IsExpanded { get; set; }

    /// <summary>
    /// the guid of the pair's start marker
    /// </summary>
    Guid? StartMarkerGuid { get; set; }

    /// <summary>
    /// the guid of the pair's end marker
    /// </summary>
    Guid? EndMarkerGuid { get; set; }
}
