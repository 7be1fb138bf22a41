/*
 * Maps version 1 of a marker pair onto the latest pair model. Each field is copied unchanged,
 * because the two shapes match.
 */
using FileReader.Json;

namespace FileReader.EventMarker.Models.MarkerPairVersions;

/// <summary>
/// Version 1 of an event marker pair
/// </summary>
public class FileEventMarkerPairV1 : VersionedJsonModel<FileEventMarkerPair>
{
    private const int VERSION = 1;

    /// <summary>
    /// Registers this model as version 1 with the base class.
    /// </summary>
    public FileEventMarkerPairV1()
        : base(VERSION)
    {
    }

    public Guid EventMarkerPairGuid { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsExpanded { get; set; }
    /// <summary>
    /// Start and end are nullable, so a pair may lack either marker; a null is carried over as is.
    /// </summary>
    public Guid? StartMarkerGuid { get; set; }
    public Guid? EndMarkerGuid { get; set; }

    /// <summary>
    /// Builds the latest model directly, with no intermediate version to chain through.
    /// </summary>
    internal override FileEventMarkerPair ConvertToLatestModelVersion()
    {
        return new FileEventMarkerPair
        {
            EventMarkerPairGuid = EventMarkerPairGuid,
            Name = Name,
            Description = Description,
            IsExpanded = IsExpanded,
            StartMarkerGuid = StartMarkerGuid,
            EndMarkerGuid = EndMarkerGuid
        };
    }
}
