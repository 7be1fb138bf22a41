/*
 * Imports trials from a zipped export. The archive is extracted into a uniquely named temporary
 * folder inside the selected repository, and its single .db file is opened as a separate database
 * context. Each trial read from that context is copied into the main context under a fresh Guid.
 * Its folder is then moved from the extracted tree to the path the repository manager gives for
 * the copy, and recorded with the base transaction, so RevertChanges can remove both the moved
 * folders and the temporary folder.
 */
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.FileManagement.Importers.Abstract;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.FileSystem;
using Evrelix.FileManager.RepoManagement;
using Microsoft.EntityFrameworkCore;
using System.IO.Compression;

namespace Evrelix.FileManager.FileManagement.Importers;

public class DotEvrelixImportTransaction : ImportTransactionBase
{
    #region Fields
    private static readonly ExportDatabaseContextFactory _exportDatabaseContextFactory = new();

    private readonly FileManagementContext _context;
    private readonly string _dotEvrelixFilePath;
    private readonly RepositoryManager _repoManager;
    private readonly string _unzippedTrialDirectory;

    #endregion


    public DotEvrelixImportTransaction(FileManagementContext context, string dotEvrelixFilePath, RepositoryManager repoManager)
        : base(new FileSystemActions())
    {
        _context = context;
        _dotEvrelixFilePath = dotEvrelixFilePath;
        _repoManager = repoManager;
        // A new Guid per instance keeps concurrent or repeated imports from extracting into the
        // same folder.
        _unzippedTrialDirectory = Path.Combine(_repoManager.SelectedRepository.DirectoryPath, $"{Guid.NewGuid()}-Temp");
    }

    #region Public Methods
    public override async Task<IEnumerable<Trial>> ExecuteAsync()
    {
        ZipFile.ExtractToDirectory(_dotEvrelixFilePath, _unzippedTrialDirectory);

        var dbPath = GetTrialDbPath(_unzippedTrialDirectory);
        using var exportedContext = await _exportDatabaseContextFactory.InitializeContextAsync(dbPath);

        List<Trial> importResults = new();
        var importedTrials = await exportedContext.Trials.IncludeAllDependentModels().ToArrayAsync();

        // Created once and passed to every CreateCopyAsync call, so all trials in one import share
        // the same int-keyed maps.
        Dictionary<int, ApplicationVersion> newApplicationVersions = new();
        Dictionary<int, Tag> newTags = new();

        foreach (var exportedTrial in importedTrials)
        {
            var trial = await exportedTrial.CreateCopyAsync(_context, Guid.NewGuid(), newApplicationVersions, newTags);

            var exportDb = _repoManager.GetTrialDirectoryPath(exportedTrial, _unzippedTrialDirectory);
            var newTrialDirectory = _repoManager.GetTrialDirectoryPath(trial);
            Directory.Move(exportDb, newTrialDirectory);

            AddImportedTrialDirectory(newTrialDirectory);
            importResults.Add(trial);
        }


        // Reached only after every trial folder was moved. If anything throws earlier, the
        // extracted folder stays until RevertChanges deletes it.
        if (Directory.Exists(_unzippedTrialDirectory))
        {
            Directory.Delete(_unzippedTrialDirectory, true);
        }

        return importResults;
    }

    protected override void RevertChanges()
    {
        _fileSystem.DeleteDirectoryIfExists(_unzippedTrialDirectory, true);

        base.RevertChanges();
    }
    #endregion

    private static string GetTrialDbPath(string unzippedDirectory)
    {
        // Single throws if the top level of the extracted folder holds no .db file or more than
        // one; subfolders are not searched.
        return Directory.GetFiles(unzippedDirectory).Single(f => f.EndsWith(".db"));
    }
}
