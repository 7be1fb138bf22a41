/*
 * Imports a single SHPF file as one trial. The file is read, and its first trial informer is
 * replayed into DbImportTrialBuilder to build an unsaved Trial entity. The source file is then
 * copied into that trial's repository directory as main.shpf. The new directory is registered with
 * the base class, so disposing without Commit deletes it again. The trial is returned without
 * being saved to the context.
 */
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.FileManagement.Model;
using static Evrelix.FileManager.FileManagement.Model.Component;
using FileReader.Other.Tags;
using Evrelix.FileManager.FileSystem;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Models;
using FileReader.Shpf.Models.FileData;
using static FileReader.Shpf.Models.FileData.ShpfTrialData;
using Evrelix.FileManager.FileManagement.Importers.Abstract;
using Evrelix.FileManager.RepoManagement;
using Evrelix.FileManager.Reader;
using Evrelix.FileManager.FileManagement.Enums;

namespace Evrelix.FileManager.FileManagement.Importers
{
    public class ShpfImportTransaction : ImportTransactionBase
    {
        private readonly FileManagementContext _context;
        private readonly string _shpfFilePath;
        private readonly RepositoryManager _repoManager;

        public ShpfImportTransaction(FileManagementContext context, string shpfFilePath, RepositoryManager repoManager)
         : base(new FileSystemActions())
        {
            _context = context;
            _shpfFilePath = shpfFilePath;
            _repoManager = repoManager;
        }

        public override async Task<IEnumerable<Trial>> ExecuteAsync()
        {
            EvrelixFileReader reader = new(_shpfFilePath, debug: false);
            var data = reader.FileInformer;

            string filename = "main.shpf"; //filename within the trial directory
            // First throws if the reader yields no trial data, and any further trials in the file
            // are ignored. The trial name is the source file name without its extension, so a path
            // ending in run7.shpf gives run7.
            var trial = await ConvertToDbTrialAsync(data.First(), filename, Path.GetFileNameWithoutExtension(_shpfFilePath));

            string trialDirPath = _repoManager.GetTrialDirectoryPath(trial);

            Directory.CreateDirectory(trialDirPath);

            // The directory is registered before the copy, so a failed copy still leaves it to be
            // removed on dispose.
            AddImportedTrialDirectory(trialDirPath);

            string shpfDestinationPath = Path.Combine(trialDirPath, filename);
            // File.Copy without the overwrite flag throws IOException if main.shpf already exists
            // in the trial directory.
            File.Copy(_shpfFilePath, shpfDestinationPath);

            return new Trial[] { trial };
        }

        /// <summary>
        /// Passes the informer's data into a fresh DbImportTrialBuilder, then awaits its Build to
        /// get the trial entity.
        /// </summary>
        private async Task<Trial> ConvertToDbTrialAsync(IShpfInformer<IShpfTrialBuilder> shpfFileInformer, string dbFileName, string dbTrialName)
            => await BuilderUtility.InformationTransfer<IShpfTrialBuilder, DbImportTrialBuilder>(shpfFileInformer, new DbImportTrialBuilder(_context, dbFileName, dbTrialName))
                .Build();

        public class DbImportTrialBuilder : OptInTrialDecorator
        {
            private FileManagementContext _context;
            private string _dbFileName;
            private string _dbTrialName;

            /// <summary>
            /// Exposes _dataBuilder as the decorated builder; Build later reads the trial data
            /// collected there through BuildImmutable.
            /// </summary>
            protected override IShpfTrialBuilder DecoratedTrialBuilder { get => _dataBuilder; }

            public List<DbComponentBuilder> _trialComponentBuilders = new();
            public ShpfFileDataBuilder _dataBuilder = new();
            public DbImportTrialBuilder(FileManagementContext context, string dbFileName, string dbTrialName)
            {
                _context = context;
                _dbFileName = dbFileName;
                _dbTrialName = dbTrialName;
            }

            public override void SetComponents(IEnumerable<IShpfInformer<IShpfComponentBuilder>> components)
            {
                // This replaces any earlier component list. ToList converts each informer into its
                // own DbComponentBuilder right away rather than on a later enumeration.
                _trialComponentBuilders = components.Select(informer => //convert from a shpf component builder to a db component builder
                {
                    return BuilderUtility.InformationTransfer(informer, new DbComponentBuilder());
                }).ToList();
            }

            public async Task<Trial> Build()
            {
                ShpfTrialData data = _dataBuilder.BuildImmutable();
                // The flags are OR-ed together, so both triggers enabled gives Start | Stop, and
                // neither enabled leaves None.
                TriggerSetting triggerSetting = TriggerSetting.None;
                if (data.IsStartTriggerEnabled)
                {
                    triggerSetting |= TriggerSetting.Start;
                }

                if (data.IsStopTriggerEnabled)
                {
                    triggerSetting |= TriggerSetting.Stop;
                }

                // A fresh Guid is generated on every Build call, so building twice gives two
                // distinct trials.
                Guid guid = Guid.NewGuid();

                Trial trial = new(_dbTrialName, guid, data.RecordDate, triggerSetting);
                trial.SetCollectionLength(data.CollectionLength);

                var dbComps = _trialComponentBuilders.Select(c => c.BuildImmutable()).ToList();
                // An existing matching version row is reused with its ShpfFiles loaded; otherwise
                // a new, unsaved version is created.
                var appVersion = await _context.FindOrCreateAppVersionAsync(ApplicationType.Any,"");
                // Each component is built once, and the channel list is the concatenation of every
                // component's Channels in component order.
                trial.AddShpfFile(_dbFileName, appVersion, dbComps, dbComps.SelectMany(comp => comp.Channels));

                return trial;
            }
        }
    }
}
