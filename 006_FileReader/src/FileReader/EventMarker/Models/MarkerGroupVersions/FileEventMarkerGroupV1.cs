/*
 * Maps version 1 of a marker group, as read from JSON, onto the latest group model by copying its
 * four fields one to one.
 */
using FileReader.Json;

namespace FileReader.EventMarker.Models.MarkerGroupVersions;

/// <summary>
/// Version 1 of an event marker group
/// </summary>
public class FileEventMarkerGroupV1 : VersionedJsonModel<FileEventMarkerGroup>
{
    /// <summary>
    /// Passed to the base constructor as this model's version number.
    /// </summary>
    private const int VERSION = 1;

    public FileEventMarkerGroupV1()
        : base(VERSION)
    {
    }

    public Guid GroupGuid { get; set; }
    public string Name { get; set; }
    public bool IsExpanded { get; set; }
    public IEnumerable<Guid> MarkerIds { get; set; } = [];

    /// <summary>
    /// The marker id sequence is assigned by reference, so the new group shares it with this model.
    /// </summary>
    internal override FileEventMarkerGroup ConvertToLatestModelVersion()
    {
        return new FileEventMarkerGroup
        {
            GroupGuid = GroupGuid,
            Name = Name,
            IsExpanded = IsExpanded,
            MarkerIds = MarkerIds
        };
    }
}
