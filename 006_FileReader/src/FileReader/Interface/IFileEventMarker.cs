using FileReader.EventMarker.Enums;
using System.Drawing;

namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading an event marker
/// </summary>
public interface IFileEventMarker
{
    /// <summary>
    /// Gets an event marker's event guid
    /// </summary>
    Guid EventId { get; }

    /// <summary>
    /// Gets or sets an event marker's name
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets or sets an event marker's label
    /// </summary>
    string Label { get; set; }

    /// <summary>
    /// Gets or sets an event marker's type
    /// </summary>
    EventType Type { get; set; }

    /// <summary>
    /// Gets or sets an event marker's description
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// Gets or sets an event marker's editable value
    /// </summary>
    bool Editable { get; set; }

    /// <summary>
    /// Gets or sets an event marker's hidden value
    /// </summary>
    bool IsHidden { get; set; }

    /// <summary>
    /// Gets or sets an event marker's global value
    /// </summary>
    bool IsGlobal { get; set; }

    /// <summary>
    /// Gets or sets an event marker's color
    /// </summary>
    string Color { get; set; }

    /// <summary>
    /// Gets or sets the channels an event marker is associated with
    /// </summary>
    IEnumerable<Guid> Channels { get; set; }

    /// <summary>
    /// Gets or sets an event marker's time stamp
    /// </summary>
    double TimeStamp { get; set; }
}
