using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.FileSystem;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.RepoManagement;
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager.FileManagement.Exporters;

// Create a new .evrelix file with only the information from the requested trialIds
public class DotEvrelixExporter
{
    /// <summary>
    /// Shared by all exporters, since it holds no state of its own.
    /// </summary>
    private static readonly ExportDatabaseContextFactory _exportDatabaseContextFactory = new ExportDatabaseContextFactory();
    private readonly IDbContextFactory<FileManagementContext> _appContextFactory;
    private readonly FileSystemActions _fileSystem;
    private readonly ITrialFileCopier _trialFileCopier;
    private readonly RepositoryManager _repoManager;

    public DotEvrelixExporter(
        IDbContextFactory<FileManagementContext> appContextFactory,
        RepositoryManager repoManager)
        : this(appContextFactory, repoManager,
            new FileSystemActions(), new DefaultTrialFileCopier())
    {
    }

    public DotEvrelixExporter(
        IDbContextFactory<FileManagementContext> appContextFactory,
        RepositoryManager repoManager, ITrialFileCopier trialFileCopier)
        : this(appContextFactory, repoManager, new FileSystemActions(),
            trialFileCopier)
    {
    }

    internal DotEvrelixExporter(
        IDbContextFactory<FileManagementContext> appContextFactory,
        RepositoryManager repoManager, FileSystemActions fileSystem,
        ITrialFileCopier trialFileCopier)
    {
        _appContextFactory = appContextFactory;
        _repoManager = repoManager;
        _fileSystem = fileSystem;
        _trialFileCopier = trialFileCopier;
    }

    /// <summary>
    /// Exports the trials with the following ids to a .evrelix file
    /// </summary>
    /// <param name="dotEvrelixFilePath"></param>
    /// <param name="trialIds"></param>
    /// <param name="compressionLevel"></param>
    public async Task ExportAsync(string dotEvrelixFilePath, IEnumerable<int> trialIds,
        CompressionLevel compressionLevel = CompressionLevel.Optimal)
    {
        if (dotEvrelixFilePath is null)
        {
            throw new ArgumentNullException(nameof(dotEvrelixFilePath));
        }

        // The check is case-sensitive, so a path ending in ".EVRELIX" is rejected.
        if (!dotEvrelixFilePath.EndsWith(".evrelix"))
        {
            throw new ArgumentException("dotEvrelixFilePath must end with '.evrelix'", nameof(dotEvrelixFilePath));
        }

        // Create a new file to hold the evrelix export
        var exportFileInfo = new FileInfo(dotEvrelixFilePath);
        // A random name in the same folder keeps the move a plain rename and avoids clashing with
        // other files.
        var existingDotEvrelixPlaceholder = Path.Combine(exportFileInfo.DirectoryName,
            $"{Guid.NewGuid()}.evrelix");
        // If there is already a file at the export location, temporarily move that file to a temporary .evrelix file path
        if (File.Exists(dotEvrelixFilePath))
        {
            // The existing file is moved aside before anything else is done, so a failed export
            // can put it back and a successful one can replace it.
            File.Move(dotEvrelixFilePath, existingDotEvrelixPlaceholder);
        }

        var exportPaths = new DotEvrelixFileExportPaths(dotEvrelixFilePath);

        try
        {
            _fileSystem.CreateDirectoryIfNotExists(exportPaths.TempExportDirectory);
            using var appContext = _appContextFactory.CreateDbContext();
            using var exportContext =
                await _exportDatabaseContextFactory.InitializeContextAsync(exportPaths.ExportDbPath);

            foreach (var id in trialIds)
            {
                // A trial id that is not found yields null. That fails later and is reported
                // through the catch as a failed export.
                var trial = await GetTrialByIdAsync(appContext, id);
                var exportedTrialDir = _repoManager.GetTrialDirectoryPath(trial,
                    exportPaths.TempExportDirectory);
                var appTrialDir = _repoManager.GetTrialDirectoryPath(trial);

                _fileSystem.CreateDirectoryIfNotExists(exportedTrialDir);

                var trialToAddToExport =
                    await _trialFileCopier.CopyTrialFilesToExportDirectoryAsync(trial, appTrialDir,
                        exportedTrialDir,
                        exportContext);

                // Add the trials to the export database
                exportContext.Trials.Add(trialToAddToExport);
                // Saving after each trial writes its entities before the next trial's files are
                // copied.
                await exportContext.SaveChangesAsync();
            }

            await exportContext.SaveChangesAsync();

            // The temporary directory, holding the export database and the trial files, becomes
            // the archive contents and is then deleted.
            ConvertToDotEvrelixFile(exportPaths.TempExportDirectory, exportPaths.DotEvrelixFilePath, compressionLevel);
            
            // Clear out the file that had to be moved out of the way
            if (File.Exists(existingDotEvrelixPlaceholder)) File.Delete(existingDotEvrelixPlaceholder);
        }
        catch (Exception e)
        {
            // Cleanup runs in this order: temporary files first, then any partial archive, so the
            // restored original is not overwritten or deleted.
            if (Directory.Exists(exportPaths.TempExportDirectory)) Directory.Delete(exportPaths.TempExportDirectory, true);
            // Remove the failed resulting .evrelix export file
            if (File.Exists(exportPaths.DotEvrelixFilePath)) File.Delete(exportPaths.DotEvrelixFilePath);
            // Restore the file that had to be moved out of the way
            if (File.Exists(existingDotEvrelixPlaceholder)) File.Move(existingDotEvrelixPlaceholder, dotEvrelixFilePath);
            // Because trialIds is read again here, a single-pass sequence may give an incomplete
            // list in the message.
            throw new ApplicationException("Could not export trials: '" + string.Join(", ", trialIds) + "'", e);
        }
    }

    private async Task<Trial> GetTrialByIdAsync(FileManagementContext context, int trialId)
    {
        // A split query loads the many included collections with separate SQL statements instead
        // of one large join.
        return await context.Trials.IncludeAllDependentModels()
            .AsSplitQuery()
            .SingleOrDefaultAsync(t => t.TrialId == trialId);
    }

    private static void ConvertToDotEvrelixFile(string exportDirectory, string dotEvrelixFilePath,
        CompressionLevel compressionLevel)
    {
        // Convert everything into a .evrelix file without the base container
        ZipFile.CreateFromDirectory(exportDirectory, dotEvrelixFilePath, compressionLevel,
            false);
        Directory.Delete(exportDirectory, true);
    }
    
    /// <summary>
    /// Holds the paths of one export. The temporary directory sits next to the target file under a
    /// random name, and the export database is placed inside it so that it is zipped along with the
    /// trial files.
    /// </summary>
    private class DotEvrelixFileExportPaths
    {
        public DotEvrelixFileExportPaths(string dotEvrelixFilePath)
        {
            var exportFileInfo = new FileInfo(dotEvrelixFilePath);
            DotEvrelixFilePath = dotEvrelixFilePath;
            TempExportDirectory = Path.Combine(exportFileInfo.DirectoryName, Guid.NewGuid().ToString());
            ExportDbPath = Path.Combine(TempExportDirectory, "exported.db");
        }

        public string DotEvrelixFilePath { get; }
        public string TempExportDirectory { get; }
        public string ExportDbPath { get; }
    }
}
