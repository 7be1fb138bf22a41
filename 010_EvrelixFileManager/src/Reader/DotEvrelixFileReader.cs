/*
 * Opens a .evrelix archive, which is a zip holding a single .db file and trial data files. It
 * extracts the archive into a per-instance temp folder and reads Trial records from the database
 * through an EF context, then deletes the database file. For each trial it builds a file informer
 * in a per-trial subfolder. The call order is ClearTempData, then StartOpening, then reading the
 * database, then ParseTrials. Close or Dispose deletes the instance folder.
 */
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.FileManagement.Model;
using FileReader;
using FileReader.Shpf;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Models;
using Microsoft.EntityFrameworkCore;
using System.IO.Compression;
using Trial = Evrelix.FileManager.FileManagement.Model.Trial;

namespace Evrelix.FileManager.Reader;

public class DotEvrelixFileReader : IFileReader, IDisposable
{
    private static readonly ExportDatabaseContextFactory _exportDatabaseContextFactory = new();
    /// <summary>
    /// Root shared by every instance in the process; each instance works only in its own GUID-named
    /// child folder.
    /// </summary>
    private static readonly DirectoryInfo _unzippedTrialDirectory =
        new(Path.Combine(Path.GetTempPath(), "evrelix-file-reader"));

    private readonly DirectoryInfo _fileSubdirectory;
    private readonly FileInfo _dotEvrelixFile;

    public DotEvrelixFileReader(string filePath)
    {
        _dotEvrelixFile = new FileInfo(filePath);
        // A fresh GUID folder per instance keeps two readers of the same file from sharing
        // extracted data.
        _fileSubdirectory = _unzippedTrialDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
    }

    public IReadOnlyList<EvrelixTrial> OpenFile()
    {
        return ToEvrelixTrial(ReadFile(true));
    }

    public async Task<IReadOnlyList<EvrelixTrial>> OpenFileAsync()
    {
        var fileInformers = await ReadFileAsync(true);
        return ToEvrelixTrial(fileInformers);
    }

    public EvrelixTrial[] OpenFileArray()
    {
        return [.. OpenFile()];
    }

    private void StartOpening()
    {
        // Trial subfolders appear only after a read has run, so their presence means this instance
        // has already extracted the archive.
        if (_fileSubdirectory.Exists && _fileSubdirectory.EnumerateDirectories().Any())
        {
            throw new InvalidOperationException("File is already open");
        }

        ZipFile.ExtractToDirectory(_dotEvrelixFile.FullName, _fileSubdirectory.FullName);
    }

    private async Task<IEnumerable<Trial>> ReadDatabaseContextAsync()
    {
        var dbPath = GetTrialDbPath(_fileSubdirectory.FullName);

        using var context = await _exportDatabaseContextFactory.InitializeContextAsync(dbPath);
        var trials = await context.Trials
            .IncludeAllDependentModels()
            .ToArrayAsync();

        // The context is still open here because `using var` disposes it at the end of the method;
        // the loaded trials stay in memory.
        File.Delete(dbPath);
        return trials;
    }

    private IEnumerable<Trial> ReadDatabaseContext()
    {
        var dbPath = GetTrialDbPath(_fileSubdirectory.FullName);

        using var context = _exportDatabaseContextFactory.InitializeContext(dbPath);
        var trials = context.Trials
            .IncludeAllDependentModels()
            .ToArray();

        File.Delete(dbPath);

        return trials;
    }

    private List<IShpfInformer<IShpfTrialBuilder>> ParseTrials(IEnumerable<Trial> dbTrials, bool metadataOnly)
    {
        var builders = new List<IShpfInformer<IShpfTrialBuilder>>();
        foreach (var dbTrial in dbTrials)
        {
            // The trial's GUID gives each trial its own folder, which is where its informer reads
            // from.
            var trialDir = _fileSubdirectory.CreateSubdirectory(dbTrial.Guid.ToString());
            builders.Add(GetTrial(trialDir, dbTrial));

            // After the informer is built, every file in the trial folder without the .shpf
            // extension is removed, so only .shpf files remain.
            foreach (var trialFile in trialDir.EnumerateFiles())
            {
                if (trialFile.Extension != ".shpf")
                {
                    trialFile.Delete();
                }
            }
        }

        return builders;
    }

    public void Close()
    {
        _fileSubdirectory.DeleteIfExists();
    }

    public static void ClearTempData()
    {
        // Clear old temp records if no application is reading from them
        foreach (var appDir in _unzippedTrialDirectory.EnumerateDirectories())
        {
            // A folder is deleted only if every trial folder inside it could be deleted; a
            // failure, such as an open file, leaves it in place.
            var subDirectoryCount = 0;
            var subDirectoryDeleted = 0;
            foreach (var tempDir in appDir.EnumerateDirectories())
            {
                subDirectoryCount++;
                try
                {
                    tempDir.DeleteIfExists();
                    subDirectoryDeleted++;
                }
                catch { }
            }

            if (subDirectoryCount == subDirectoryDeleted)
            {
                appDir.DeleteIfExists();
            }
        }
    }

    private static IShpfInformer<IShpfTrialBuilder> GetTrial(DirectoryInfo trialDirectory, Trial trialModel)
    {
        // Each .shpf stream is opened with DeleteOnClose, so the file is removed from disk when
        // its stream closes.
        return trialModel.GetReaderAndFileInformer(
            trialDirectory.FullName,
            (filePath) => new FileReadingStream(
                new FileStream(
                    filePath,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read,
                    4096,
                    FileOptions.DeleteOnClose)),
            true);
    }

    private static string GetTrialDbPath(string unzippedDirectory)
        => Directory.GetFiles(unzippedDirectory).Single(f => f.EndsWith(".db"));

    public IEnumerable<IShpfInformer<IShpfTrialBuilder>> ReadFile(bool metadataOnly)
    {
        // Temp folders left by earlier readers are swept before this instance extracts its own
        // archive.
        ClearTempData();
        StartOpening();
        return ParseTrials(ReadDatabaseContext(), metadataOnly);
    }

    public TrialFileType FileType => TrialFileType.EVRELIX;

    public async Task<IEnumerable<IShpfInformer<IShpfTrialBuilder>>> ReadFileAsync(bool metadataOnly)
    {
        ClearTempData();

        StartOpening();
        var dbTrials = await ReadDatabaseContextAsync();

        return ParseTrials(dbTrials, metadataOnly);
    }

    public List<EvrelixTrial> ToEvrelixTrial(IEnumerable<IShpfInformer<IShpfTrialBuilder>> trialBuilders)
    {
        // Each informer is turned into a FileTrial and wrapped with no directory, so closing an
        // EvrelixTrial does not delete anything on disk.
        return trialBuilders
            .Select(trial => new EvrelixTrial(trial.InformationTransfer(new FileTrial.TrialBuilder()).Build(), null))
            .ToList();
    }

    public void Dispose() => Close();
}
