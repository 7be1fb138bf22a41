/*
 * Picks a file reader from a file's extension and reads its trial informers eagerly in the
 * constructor. Full FileTrial objects are built lazily, once, on first access to ParsedTrials.
 * Dispose disposes those trials only if they were built, and then disposes the underlying reader.
 */
using FileReader;
using FileReader.Exceptions;
using FileReader.Hpf;
using FileReader.Other;
using FileReader.Shpf;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Models;

namespace Evrelix.FileManager.Reader;

public class EvrelixFileReader : IDisposable
{
    public string FilePath { get; } = string.Empty;

    public EvrelixFileReader(string filePath, bool debug = false)
        : this(GetReaderFromExtension(filePath), debug)
    {
        FilePath = filePath;
    }

    public static IFileReader GetReaderFromExtension(string filePath)
    {
        // The switch compares extensions exactly, so an upper-case extension such as ".SHPF" falls
        // through to the throwing arm.
        var extension = new FileInfo(filePath).Extension;
        IFileReader reader = extension switch
        {
            ".shpf" => new ShpfReader(new FileReadingStream(filePath)),
            ".hpf" => new HpfReader(new FileReadingStream(filePath)),
            ".evrelix" => new DotEvrelixFileReader(filePath),
            ".txt" => new TabbedTextReader(filePath),
            _ => throw new FileReadingException(filePath, "Unable to read file of type: " + extension)
        };

        return reader;
    }

    public EvrelixFileReader(IFileReader reader, bool metadataOnly = false)
    {
        Reader = reader;
        // Reading happens here in the constructor, so a bad file fails at construction rather than
        // on first access.
        FileInformer = [.. Reader.ReadFile(metadataOnly)];
        LazyParsedTrials = new Lazy<List<FileTrial>>(() => FileInformer
            .Select((informer) => informer.InformationTransfer(new FileTrial.TrialBuilder()).Build())
            .ToList());
    }

    public IFileReader Reader { get; }
    public List<IShpfInformer<IShpfTrialBuilder>> FileInformer { get; }
    /// <summary>
    /// First throws on an empty list, so a reader that yielded no trials fails here.
    /// </summary>
    public FileTrial ParsedTrial => ParsedTrials.First();
    public List<FileTrial> ParsedTrials => LazyParsedTrials.Value;
    private Lazy<List<FileTrial>> LazyParsedTrials { get; }

    public FileTrial[] OpenFileArray() => [.. ParsedTrials];

    public TrialFileType FileType => Reader.FileType;

    public void Close() => Dispose();

    public void Dispose()
    {
        // Checking IsValueCreated keeps Dispose from parsing every trial only to dispose it.
        if (LazyParsedTrials.IsValueCreated)
        {
            foreach (var trial in ParsedTrials)
            {
                trial.Dispose();
            }
        }

        Reader.Dispose();
    }
}

public class EvrelixTrial
{
    private readonly DirectoryInfo? _trialDirectory;

    internal EvrelixTrial(FileTrial baseTrial, DirectoryInfo? trialDirectory)
    {
        _trialDirectory = trialDirectory;
        Trial = baseTrial;
    }

    public FileTrial Trial { get; }

    /// <summary>
    /// The trial is disposed before its directory is removed, so open streams do not block the
    /// delete.
    /// </summary>
    public void Close()
    {
        Trial.Dispose();
        _trialDirectory?.DeleteIfExists();
    }
}

internal static class DirectoryInfoExtensions
{
    public static void DeleteIfExists(this DirectoryInfo dir)
    {
        try
        {
            // A recursive delete; only a missing directory is ignored, and other IO errors
            // propagate.
            dir.Delete(true);
        }
        catch (DirectoryNotFoundException)
        {
        }
    }
}
