/*
 * Defines the application version entity: a version string and application type that own a set of
 * SHPF file records. New instances start with an empty set, while instances EF loads without that
 * navigation keep it null.
 */
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.Model;

namespace Evrelix.FileManager.FileManagement.Model;

public class ApplicationVersion : EfModelBase
{
    private HashSet<ShpfFile>? _shpfFiles;

    private ApplicationVersion() { } // Needed for EF

    public ApplicationVersion(
        string version,
        ApplicationType applicationType)
    {
        Version = version;
        ApplicationType = applicationType;
        _shpfFiles = [];
    }

    public int AppVersionId { get; private set; } = default!;
    public string Version { get; private set; } = default!;
    public ApplicationType ApplicationType { get; private set; }
    /// <summary>
    /// Returns a new list copy of the set, or null when the set was never loaded, so callers cannot
    /// change the backing set through it.
    /// </summary>
    public IReadOnlyCollection<ShpfFile>? ShpfFiles => _shpfFiles?.ToList();

    public void AddShpfFile(ShpfFile shpfFile)
    {
        // No context is passed, so the set must be non-null here; otherwise the base helper throws
        // ArgumentNullException.
        AddRelatedEntity(
            ref _shpfFiles,
            () => shpfFile,
            nameof(ShpfFiles));
    }

}
