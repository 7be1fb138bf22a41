/*
 * Maps version 1 of a marker tag onto the latest tag model by copying its id, name and editable
 * flag.
 */
using FileReader.Json;

namespace FileReader.EventMarker.Models.MarkerTagVersions;

/// <summary>
/// Version 1 of an event marker tag
/// </summary>
public class FileEventMarkerTagV1 : VersionedJsonModel<FileEventMarkerTag>
{
    private const int VERSION = 1;

    public FileEventMarkerTagV1()
        : base(VERSION)
    {
    }

    public Guid TagGuid { get; set; }
    public string Name { get; set; }
    public bool Editable { get; set; }

    /// <summary>
    /// Returns a new tag object; no field is transformed on the way.
    /// </summary>
    internal override FileEventMarkerTag ConvertToLatestModelVersion()
    {
        return new FileEventMarkerTag
        {
            TagGuid = TagGuid,
            Name = Name,
            Editable = Editable
        };
    }
}
