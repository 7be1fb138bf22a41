/*
 * Entity model for a recorded trial. It validates its name and comments, keeps its shpf files,
 * generic files and tags in private hash sets exposed as copied read-only lists, and lets each
 * collection length be set once. GetReaderAndFileInformer builds a BuildOnBuilder from the trial's
 * files on disk: shpf readers come first, with main.shpf ahead of the others, then informers for
 * the generic files, and last the trial itself. The trial's Inform writes date, comments, name,
 * tags and grouped components into the builder. The result wraps that builder with a flag that is
 * false when any generic file reader reports it is not at its current version.
 */
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.Model;
using Evrelix.FileManager.Reader;
using WelviTix.FileRepository.Reader;
using FileReader;
using FileReader.EventMarker;
using FileReader.Interface;
using FileReader.MetricsTable;
using FileReader.PlotConfiguration;
using FileReader.Shpf;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Models;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace Evrelix.FileManager.FileManagement.Model;

public class Trial : EfModelBase, IShpfInformer<IShpfTrialBuilder>
{
    #region Constants & Fields

    /// <summary>
    /// -1 is the "not set" sentinel that SetCollectionLength compares against.
    /// </summary>
    private const double DEFAULT_COLLECTION_LENGTH = -1.0;
    /// <summary>
    /// SetExpectedCollectionLength tests for &gt; 0 rather than this value, so both -1 and 0 count
    /// as unset there.
    /// </summary>
    private const double UNSET_EXPECTED_COLLECTION_LENGTH = -1.0;
    /// <summary>
    /// Platform-dependent set that ContainsInvalidChars checks; the hard-coded InvalidChars list is
    /// used only to build the error message.
    /// </summary>
    private static readonly char[] _invalidNameChars = Path.GetInvalidFileNameChars();
    private string _name;
    private HashSet<ShpfFile> _shpfFiles;
    private HashSet<GenericFile> _genericFiles;
    private HashSet<Tag> _tags;
    private string _comments = "";

    public double CollectionLength { get; private set; } = DEFAULT_COLLECTION_LENGTH;
    public double ExpectedCollectionLength { get; private set; } = UNSET_EXPECTED_COLLECTION_LENGTH;

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves the three hash sets null, which is why ShpfFiles, GenericFiles and Tags use ?. and
    /// can return null.
    /// </summary>
    private Trial()
    {
    }

    public Trial(string name)
        : this(name, DateTime.Now)
    {
    }

    public Trial(string name, DateTime collectionDate)
        : this(name, Guid.NewGuid(), collectionDate, default)
    {
    }

    public Trial(string name, TriggerSetting triggerSetting)
        : this(name, Guid.NewGuid(), DateTime.Now, triggerSetting)
    {
    }

    /// <summary>
    /// Every other constructor ends here: they supply a new Guid, DateTime.Now and default
    /// TriggerSetting where not given.
    /// </summary>
    public Trial(string name, Guid guid, DateTime collectionDate, TriggerSetting triggerSetting)
    {
        Name = name;
        Guid = guid;
        CollectionDate = collectionDate;
        TriggerSetting = triggerSetting;
        _shpfFiles = new HashSet<ShpfFile>();
        _genericFiles = new HashSet<GenericFile>();
        _tags = new HashSet<Tag>();
    }

    #endregion

    #region Properties

    public int TrialId { get; private set; }

    public Guid Guid { get; private set; }

    public string Name
    {
        get => _name;
        set
        {
            // Checks run in order: null throws ArgumentNullException, "" and "   " get their own
            // messages, then forbidden characters; for example "a/b" fails the last check.
            ArgumentNullException.ThrowIfNull(value, nameof(value));

            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Cannot set Name to an empty string.");

            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("Cannot set Name to a string with only whitespace characters.");

            if (ContainsInvalidChars(value))
                throw new ArgumentException("Trial name cannot contain any of the following characters: " +
                                            string.Join(", ", InvalidChars()));

            _name = value;
        }
    }

    public DateTime CollectionDate { get; private set; }

    public TriggerSetting TriggerSetting { get; private set; }

    public int ComponentCount { get; private set; }

    public int ChannelCount { get; private set; }

    public string Comments
    {
        get => _comments;
        set
        {
            // Null throws ArgumentException; an empty string is allowed and is the initial value.
            if (value is null)
                throw new ArgumentException("Comments cannot be set to null");
            _comments = value;
        }
    }

    /// <summary>
    /// Each access builds a new list, so callers cannot change the underlying set through it.
    /// </summary>
    [NotMapped] public IReadOnlyCollection<ShpfFile> ShpfFiles => _shpfFiles?.ToList();

    [NotMapped] public IReadOnlyCollection<GenericFile> GenericFiles => _genericFiles?.ToList();

    [NotMapped] public IReadOnlyCollection<Tag> Tags => _tags?.ToList();

    #endregion

    #region Public Methods

    public void SetCollectionLength(double collectionLength)
    {
        // Zero is accepted. Once set to anything other than -1 a second call throws, for example
        // setting 0 and then 5 fails.
        if (collectionLength < 0)
            throw new ArgumentOutOfRangeException(nameof(collectionLength), "Must be a non-negative value");

        if (CollectionLength != DEFAULT_COLLECTION_LENGTH)
            throw new ApplicationException($"CollectionLength can only be set once: it is already initialized");

        CollectionLength = collectionLength;
    }

    public void SetExpectedCollectionLength(double expectedCollectionLength)
    {
        // Only strictly positive values pass, so the first successful call always locks the value
        // against the > 0 check below.
        if (expectedCollectionLength <= 0)
            throw new ArgumentOutOfRangeException(nameof(expectedCollectionLength), "Must be a non-negative value");

        if (ExpectedCollectionLength > 0)
            throw new ApplicationException($"ExpectedCollectionLength can only be set once: it is already initialized");

        ExpectedCollectionLength = expectedCollectionLength;
    }

    public ShpfFile AddShpfFile(string fileName,
        ApplicationVersion applicationVersion,
        IEnumerable<Component> components,
        IEnumerable<Channel> channels,
        DbContext context = null)
    {
        var result = this.AddRelatedEntity(ref _shpfFiles, () =>
            new ShpfFile(this, fileName, applicationVersion, components, channels), nameof(ShpfFiles), context);

        // Running totals across files: shpf files with 3 and 2 components give ComponentCount 5.
        ComponentCount += result.Components.Count;
        ChannelCount += result.Channels.Count;

        return result;
    }

    public GenericFile AddGenericFile(string fileName, FileType fileType, DbContext context = null)
    {
        return this.AddRelatedEntity(ref _genericFiles, () =>
            new GenericFile(this, fileName, fileType), nameof(GenericFile), context);
    }

    public void AddTag(Tag tag, bool newAddition = true, DbContext context = null)
    {
        // With newAddition false the tag's LastUsedDate is left unchanged.
        if (newAddition)
            tag.LastUsedDate = DateTime.Now;
        this.AddRelatedEntity(ref _tags, () => tag, nameof(Tags), context);
    }

    public void RemoveTag(Tag tag)
    {
        this.RemoveRelatedEntity(ref _tags, tag, nameof(Tags));
    }

    public static char[] InvalidChars()
    {
        return new[] { '\"', '<', '>', '|', ':', '*', '?', '\\', '/' };
    }

    public static bool ContainsInvalidChars(string name)
    {
        return _invalidNameChars.Any(c => name.Contains(c));
    }

    #endregion

    #region Informer

    public void Inform(IShpfTrialBuilder value)
    {
        value.RecordDate = CollectionDate;
        value.Comments = Comments;
        value.Name = Name;
        // Each tag is converted to a TrialTag from its Type and Name.
        value.TagFile = new global::FileReader.Other.Tags.TagFile(Tags.Select(t => new global::FileReader.Other.Tags.TrialTag(t.Type, t.Name)).ToList());

        // Components from all shpf files are flattened, then grouped by GroupById before being
        // set.
        value.SetComponents(GuidComponentMerger.GroupById(_shpfFiles.SelectMany(file => file.Components)));
    }

    public DbTrialInformer GetReaderAndFileInformer(string trialDirectoryPath, bool metaDataOnly = true)
    {
        Func<string, FileReadingStream> getFileStream = path => new FileReadingStream(path);
        return GetReaderAndFileInformer(trialDirectoryPath, getFileStream, metaDataOnly);
    }

    public DbTrialInformer GetReaderAndFileInformer(string trialDirectoryPath,
        Func<string, FileReadingStream> getFileStream, bool metaDataOnly = true)
    {
        BuildOnBuilder reader = new();

        // OrderByDescending on a bool puts main.shpf first, and the stable sort keeps the other
        // files in their set order. Each file is opened through getFileStream, and only the first
        // FileInformer of each reader is used.
        reader.AddInformers(ShpfFiles
            .OrderByDescending(file => file.FileName == "main.shpf")
            .Select(shpf =>
            {
                var shpfPath = GetPathInTrialDirectory(trialDirectoryPath, shpf.FileName);

                return new EvrelixFileReader(new ShpfReader(getFileStream(shpfPath)), metaDataOnly)
                    .FileInformer
                    .First();
            }));

        // The success flag reflects the generic files only; shpf reads do not affect it.
        var (readSuccessful, genericInformers) = ReadAllGenericFiles(GenericFiles, trialDirectoryPath);

        reader.AddInformers(genericInformers);
        reader.AcceptNewComponents(false);
        // The trial itself is added last, after AcceptNewComponents(false).
        reader.AddInformer(this);
        return new DbTrialInformer(reader, readSuccessful);
    }

    private (bool allReadsSuccessful, IEnumerable<IShpfInformer<IShpfTrialBuilder>> genericInformers) ReadAllGenericFiles(
        IEnumerable<GenericFile> genericFiles,
        string trialDirectoryPath)
    {
        bool allReadsSuccess = true;
        List<IShpfInformer<IShpfTrialBuilder>> genericInformers = new();
        foreach (var genFile in genericFiles)
        {
            var (readSuccess, informer) = ReadGenericFiles(genFile, trialDirectoryPath);
            // &= lets one false make the overall result false while the loop still reads every
            // file.
            allReadsSuccess &= readSuccess;
            genericInformers.Add(informer);
        }

        return (allReadsSuccess, genericInformers);
    }
    private (bool readSuccess, IShpfInformer<IShpfTrialBuilder> informer) ReadGenericFiles(GenericFile genFile,
        string trialDirectoryPath)
    {
        var path = GetPathInTrialDirectory(trialDirectoryPath, genFile.FileName);
        FileInfo file = new(path);

        // A missing or empty file, or a FileType not handled by the switch, falls through to an
        // EmptyInformer with success true.
        if (file.Exists && file.Length > 0)
        {
            switch (genFile.FileType)
            {
                case FileType.EventMarker:
                    EventMarkerFileReader markerReader = new();
                    var markersfile = markerReader.ReadFile(path);

                    // CurrentVersion is returned as the read flag; the lambda captures Value and
                    // applies it only when the builder is informed.
                    return (markersfile.CurrentVersion, new LamdaInformer<IShpfTrialBuilder>(builder =>
                        builder.EventMarkerFile = markersfile.Value));
                   
                case FileType.MetricsTable:
                    MetricsTableFileReader metricReader = new();
                    var metricsFile = metricReader.ReadFile(path);

                    return (metricsFile.CurrentVersion, new LamdaInformer<IShpfTrialBuilder>(builder =>
                        builder.MetricsTableFile = metricsFile.Value));
                case FileType.PlotConfiguration:

                    PlotConfigurationFileReader plotConfigurationReader = new();
                    var plotConfigurationFile = plotConfigurationReader.ReadFile(path);

                    return (plotConfigurationFile.CurrentVersion, new LamdaInformer<IShpfTrialBuilder>(builder =>
                        builder.PlotConfigurationFile = plotConfigurationFile.Value));

                case FileType.AnalyticsConfiguration:
                    FileReader.ReportLayout.ReportInputFileReader analyticsReader = new();
                    var reportInputFile = analyticsReader.ReadFile(path);

                    // This reader returns no version flag, so success is always reported as true.
                    return (true, new LamdaInformer<IShpfTrialBuilder>(builder =>
                        builder.ReportInputFile = reportInputFile));
            }
        }

        return (true, new EmptyInformer<IShpfTrialBuilder>());
    }

    /// <summary>
    /// Resolves fileName against the trial folder and throws InvalidDataException if it points
    /// outside it.
    /// </summary>
    private static string GetPathInTrialDirectory(string trialDirectoryPath, string fileName)
    {
        // An empty or null folder path is treated as the current directory.
        var basePath = Path.GetFullPath(string.IsNullOrEmpty(trialDirectoryPath) ? "." : trialDirectoryPath);
        var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
        var relativePath = Path.GetRelativePath(basePath, fullPath);

        // For example "../x" gives a relative path starting with ".." and is rejected, and a file
        // on another root yields a rooted relative path, which is also rejected.
        if (relativePath == ".." ||
            relativePath.StartsWith(".." + Path.DirectorySeparatorChar) ||
            relativePath.StartsWith(".." + Path.AltDirectorySeparatorChar) ||
            Path.IsPathRooted(relativePath))
            throw new InvalidDataException($"File '{fileName}' is not located inside the trial directory.");

        // Combines with the original trialDirectoryPath, not the full base path, so a relative
        // input stays relative.
        return Path.Combine(trialDirectoryPath, fileName);
    }



    /// <summary>
    /// Forwards Inform to the wrapped builder and exposes whether every generic file read reported
    /// its current version.
    /// </summary>
    public class DbTrialInformer : IShpfInformer<IShpfTrialBuilder>
    {
        private IShpfInformer<IShpfTrialBuilder> _informer;

        internal DbTrialInformer(IShpfInformer<IShpfTrialBuilder> informer, bool jsonSuccessfullyLoaded)
        {
            _informer = informer;
            JsonUpToDate = jsonSuccessfullyLoaded;
        }
        public bool JsonUpToDate { get; }
        public void Inform(IShpfTrialBuilder value) => _informer.Inform(value);
    }

    #endregion
}
