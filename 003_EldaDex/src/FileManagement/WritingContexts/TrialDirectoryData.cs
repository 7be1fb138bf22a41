/*
 * Keeps one trial's working state: subscription managers for event markers, metrics tables and
 * plot configuration, the JSON writing contexts in the trial directory that consume them, and the
 * database records of the trial's files. The expected call order is construction, then
 * AttachFileSystem to bind the trial id and directory and register the four JSON files, then
 * ConfigureWriters to create the writing contexts. Only after that do AddInfo,
 * InitializeFromTrial, UpdateReportInput and ReloadTrial work. GenerateAddShpf writes one SHPF
 * file per transformed channel under PostChannels, replaces earlier such files and their database
 * rows, then reloads the trial and merges its plot configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrelix.FileManager;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;
using Evrelix.FileReader.ReportLayout.Input;
using EldaDex.API.Transforms;
using EldaDex.Events.EventMarkers;
using EldaDex.Events.MetricsTable;
using EldaDex.Events.PlotConfiguration;
using EldaDex.FileManagement.EventMarkers;
using EldaDex.FileManagement.MetricsTable;
using EldaDex.FileManagement.PlotConfiguration;
using EldaDex.Models;
using EldaDex.Plotter;
using EldaDex.Utility;
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;
using FileReader.Shpf.Enums;
using FileUtility;
using FileUtility.File_Writers;
using Microsoft.EntityFrameworkCore;
using static EldaDex.Models.MasterBridgeTrial;
using static EldaDex.Models.MasterBridgeComponent;


namespace EldaDex.FileManagement.WritingContexts
{
    /// <summary>
    /// Most members depend on state set by AttachFileSystem and ConfigureWriters. Members that use
    /// the null-forgiving operator throw NullReferenceException if called before that state exists.
    /// </summary>
    public class TrialDirectoryData
    {
        private readonly EventMarkerManager _eventMarkerManager;
        private readonly MetricsTableManager _metricsTableManager;
        private readonly PlotConfigurationManager _plotConfigurationManager;
        private EventMarkerFileWritingContext? _eventMarkerWritingContext = null;
        private MetricsTableFileWritingContext? _metricsTableWritingContext = null;
        private PlotConfigurationFileWritingContext? _plotConfigurationWritingContext = null;
        private AnalyticsConfigurationFileWritingContext? _analyticsConfigurationWritingContext = null;
        /// <summary>
        /// Stays null until AttachFileSystem runs. ConfigureWriters returns early on null,
        /// GenerateAddShpf throws InvalidOperationException, and every other user dereferences it
        /// directly.
        /// </summary>
        private FolderContents? _folderContents = null;
        /// <summary>
        /// Gathers every writing context created by ConfigureWriters, so callers reach all of them
        /// through GetFileWriterCollection.
        /// </summary>
        private readonly FileWriterCollection _fileWriters = new();

        public TrialDirectoryData(bool jsonUpToDate)
        {
            // The managers must exist before the subscription managers that wrap them are
            // constructed just below.
            _eventMarkerManager = new();
            _metricsTableManager = new();
            
            EventMarkerSubManager = new(_eventMarkerManager);
            MetricsTableSubManager = new(_metricsTableManager);
            _plotConfigurationManager = new();
            PlotConfigurationSubscriptionManager = new PlotConfigurationSubscriptionManager(_plotConfigurationManager);

            JsonUpToDate = jsonUpToDate;
        }

        public bool JsonUpToDate { get; }
        public EventMarkerSubscriptionManager EventMarkerSubManager { get; }
        public MetricsTableSubscriptionManager MetricsTableSubManager { get; }
        public PlotConfigurationSubscriptionManager PlotConfigurationSubscriptionManager { get; }

        public FileWriterCollection GetFileWriterCollection()
        {
            return _fileWriters;
        }

        /// <summary>
        /// Needs ConfigureWriters to have run, because the report input is read from the analytics
        /// writing context. The metrics table manager is not informed here.
        /// </summary>
        public void AddInfo(TrialBuilder trial)
        {
            // Order matters
            _eventMarkerManager.InformTrial(trial);
            _plotConfigurationManager.InformTrial(trial);
            // The report input comes from the JSON-backed analytics context, not from a manager,
            // so it reflects the last Update call.
            trial.ReportInputFile = _analyticsConfigurationWritingContext!.GetCurrentModel();
        }

        public void InitializePlotConfig(MasterBridgeTrial trial)
        {
            _plotConfigurationManager.InitializeFromTrial(trial);
        }

        /// <summary>
        /// Plot configuration is deliberately not set here; InitializePlotConfig and
        /// RefreshTrialFromFileSystem initialise it separately. Needs ConfigureWriters to have run
        /// first.
        /// </summary>
        public void InitializeFromTrial(MasterBridgeTrial trial)
        {
            _analyticsConfigurationWritingContext!.Update(trial.ReportInput);
            _eventMarkerManager.InitializeFromTrial(trial);
            _metricsTableManager.InitializeFromTrial(trial);
        }

        public void Unsubscribe()
        {
            EventMarkerSubManager.Unsubscribe();
            MetricsTableSubManager.Unsubscribe();
            PlotConfigurationSubscriptionManager.Unsubscribe();
        }

        /// <summary>
        /// The same bridge is registered as both producer and consumer for each of the three data
        /// kinds, so plotter edits flow out and manager changes flow back in.
        /// </summary>
        public void ConfigurePlotter(PlotterBridge bridge)
        {
            // This is only supports unidirectional communication.
            // If more are necessary, this would need to keep track of which are always
            // pure producers of data, and which may be producer and consumers of data.
            // From these, a topsort can be done to guarantee optimal information
            // transfer.
            
            EventMarkerSubManager.AddProducer(bridge);
            EventMarkerSubManager.AddConsumer(bridge);
            
            MetricsTableSubManager.AddProducer(bridge);
            MetricsTableSubManager.AddConsumer(bridge);
            
            PlotConfigurationSubscriptionManager.AddProducer(bridge);
            PlotConfigurationSubscriptionManager.AddConsumer(bridge);
        }

        /// <summary>
        /// Feeds the analytics context directly, because that context has no subscription manager.
        /// </summary>
        public void UpdateReportInput(ReportInput input)
        {
            _analyticsConfigurationWritingContext!.Update(input);
        }

        /// <summary>
        /// Opens a short-lived database context, and Single throws if no trial, or more than one,
        /// has this id. The directory path is resolved from the loaded trial record.
        /// </summary>
        public void AttachFileSystem(
            IDynamicDbContextFactory<FileManagementContext> contextFactory,
            RepositoryManager repoManager,
            int trialId)
        {
            using var context = contextFactory.CreateDbContext();
            
            var dbTrial = context.Trials.IncludeAllFiles().Single(t => t.TrialId == trialId);
            
            _folderContents = new(
                contextFactory,
                repoManager,
                trialId,
                repoManager.GetTrialDirectoryPath(dbTrial));
            AddGenericFiles(dbTrial);
            // Persists any generic-file records that AddGenericFiles attached to the tracked
            // trial; without this call they are lost when the context is disposed.
            context.SaveChanges();
        }

        /// <summary>
        /// These four file names must match the paths used by the Add* writer methods below, or the
        /// writers and the database records point at different files.
        /// </summary>
        private void AddGenericFiles(Trial trial)
        {
            AddNonPresentGenericFiles(
                trial,
                FileType.EventMarker,
                "eventmarker.json");
            AddNonPresentGenericFiles(
                trial,
                FileType.MetricsTable,
                "metricstable.json");
            AddNonPresentGenericFiles(
                trial,
                FileType.PlotConfiguration,
                "plotconfiguration.json");
            AddNonPresentGenericFiles(
                trial,
                FileType.AnalyticsConfiguration,
                "analyticsconfiguration.json");
        }

        /// <summary>
        /// Acts only when the trial has no generic file of this type. A file already on disk is
        /// kept as is and simply registered. If a record exists, nothing is done, even when the
        /// file itself is missing.
        /// </summary>
        private void AddNonPresentGenericFiles(Trial dbTrial, FileType toAdd, string fileName)
        {
            string fp = Path.Combine(_folderContents!.TrialDirectoryPath, fileName);

            if (!dbTrial.GenericFiles.Where(gf => gf.FileType == toAdd).Any())
            {
                if (!File.Exists(fp))
                {
                    // Opening and immediately disposing the stream leaves an empty file, so the
                    // later writing context finds an existing path.
                    using var _ = new FileStream(fp, FileMode.OpenOrCreate);
                }
                
                dbTrial.AddGenericFile(fileName, toAdd);
            }
        }

        /// <summary>
        /// Silently does nothing before AttachFileSystem. In that case all four contexts stay null,
        /// and the later null-forgiving uses throw.
        /// </summary>
        public void ConfigureWriters(FileUtilityBridge fileUtility)
        {
            if (_folderContents == null)
                return;
            
            AddEventMaker(fileUtility);
            AddMetricsTable(fileUtility);
            AddPlotConfig(fileUtility);
            AddAnalyticsConfig(fileUtility);
        }
        
        /// <summary>
        /// The file context is added only as a consumer, so manager changes are written out but the
        /// file never pushes data back.
        /// </summary>
        private void AddEventMaker(FileUtilityBridge fileUtilityBridge)
        {
            string fp = Path.Combine(_folderContents!.TrialDirectoryPath, "eventmarker.json");

            _eventMarkerWritingContext = fileUtilityBridge.CreateEventMarkerFileWritingContext(fp);
            EventMarkerSubManager.AddConsumer(_eventMarkerWritingContext);
            _fileWriters.Add(_eventMarkerWritingContext);
        }

        private void AddMetricsTable(FileUtilityBridge fileUtilityBridge)
        {
            string fp = Path.Combine(_folderContents!.TrialDirectoryPath, "metricstable.json");

            _metricsTableWritingContext = fileUtilityBridge.CreateMetricsTableFileWritingContext(fp);
            MetricsTableSubManager.AddConsumer(_metricsTableWritingContext);
            _fileWriters.Add(_metricsTableWritingContext);
        }

        private void AddPlotConfig(FileUtilityBridge fileUtilityBridge)
        {
            string fp = Path.Combine(_folderContents!.TrialDirectoryPath, "plotconfiguration.json");
            _plotConfigurationWritingContext = fileUtilityBridge.CreatePlotConfigurationFileWritingContext(fp);
            PlotConfigurationSubscriptionManager.AddConsumer(_plotConfigurationWritingContext);
            _fileWriters.Add(_plotConfigurationWritingContext);
        }

        /// <summary>
        /// Not subscribed to any manager; it is fed only through InitializeFromTrial and
        /// UpdateReportInput.
        /// </summary>
        private void AddAnalyticsConfig(FileUtilityBridge fileUtilityBridge)
        {
            string fp = Path.Combine(_folderContents!.TrialDirectoryPath, "analyticsconfiguration.json");
            _analyticsConfigurationWritingContext = fileUtilityBridge.CreateAnalyticsConfigurationFileWritingContext(fp);
            _fileWriters.Add(_analyticsConfigurationWritingContext);
        }
        
        public MasterBridgeTrial GenerateAddShpf(
            MasterBridgeTrial old, TrialTransformOutput transformOutput)
        {
            // We may need to generate multiple component files over multiple directories in order to
            // work with a challenging transform
            
            if (_folderContents == null)
            {
                throw new InvalidOperationException($"Cannot generate an SHPF file without attaching a file system.");
            }

            // One entry per channel of every output component, so a component with three channels
            // yields three separate single-channel files.
            List<PostChannelFile> toWriteEachChan = new();

            foreach (var comp in transformOutput.Components)
            {
                foreach (var chan in comp.FileChannels)
                {
                    // Constructed to enable some interesting room for future development
                    var sourceChannels = transformOutput.MapFromOutputChannelsToInputChannels
                        .Where(pair => pair.Value.Contains(chan.Guid))
                        .SelectMany(pair => old.GetChannels().Where(a => a.Guid == pair.Key))
                        .ToList();

                    // The source channels are the input channels of the old trial whose Guids are
                    // mapping keys listing this output channel. Only the first one is used for the
                    // file name.
                    var toWrite = GeneratePostChannelFile(old, comp, chan, sourceChannels);

                    toWriteEachChan.Add(toWrite);
                }
            }
        
            // All writers receive the same frames. Each writer filters by its own single-channel
            // component, as set up in GeneratePostChannelFile.
            WriteToFiles(
                transformOutput.Frames,
                toWriteEachChan.Select(i => i.Writer).ToList());

            // The old trial is disposed before its files are deleted and replaced, so callers must
            // use the returned trial afterwards.
            old.Dispose();
            // Removal runs after the new data is fully written to Temp-prefixed files, so the new
            // files are not caught by it.
            RemoveOldBetaFiles(transformOutput);
            
            foreach (var toWrite in toWriteEachChan)
            {
                // Each Temp file is moved to its final name and registered in the database, one
                // channel file at a time.
                AddInFile(toWrite.FileName, toWrite.FileParams, toWrite.Comps, toWrite.StartFilePath);
            }
            
            // The returned trial is rebuilt from the database and files, not from the in-memory
            // output.
            var newTrial = RefreshTrialFromFileSystem(
                transformOutput.Components);
            
            return newTrial;
        }

        /// <summary>
        /// Selects every SHPF file except main.shpf that holds at least one channel of an output
        /// component with a matching internal name. For example, an earlier PostChannels file for
        /// component A's channel "EMG1" is removed when A still outputs "EMG1".
        /// </summary>
        private void RemoveOldBetaFiles(TrialTransformOutput transformOutput)
        {
            var comps = transformOutput.Components
                .ToDictionary(comp => comp.Guid, comp => comp);
            
            using var context = _folderContents!.ContextFactory.CreateDbContext();
            var dbTrial = context.Trials
                .IncludeAllFiles()
                .Single(t => t.TrialId == _folderContents.TrialId);
            
            var shpfFileToRm = dbTrial
                .ShpfFiles
                .Where(file => file.FileName != "main.shpf")
                .Where(file => file.Channels
                    .Any(c =>
                        comps.TryGetValue(c.Component!.Guid, out var comp) &&
                        comp.FileChannels
                            .Any(chan =>
                                chan.InternalName == c.InternalName)))
                .ToList();
            
            foreach (var file in shpfFileToRm)
            {
                // Channels and components are removed before the file row, and changes are saved
                // per file before the disk file is deleted.
                context.Channels.RemoveRange(file.Channels);

                if (file.Components != null)
                    context.Components.RemoveRange(file.Components);
                
                context.ShpfFiles.Remove(file);
                context.SaveChanges();
                // FileName is relative to the trial directory, for example PostChannels\...shpf,
                // so combining restores the full path.
                File.Delete(Path.Combine(_folderContents.TrialDirectoryPath, file.FileName));
            }
        }
        
        /// <summary>
        /// Builds a single-channel component from the output channel and opens a writer on a
        /// Temp-prefixed file in PostChannels. It returns the relative final name together with
        /// what AddInFile needs later.
        /// </summary>
        private PostChannelFile GeneratePostChannelFile(MasterBridgeTrial old,
            IFileComponent comp,
            IFileChannel chan, List<IFileChannel> sourceChannels)
        {
            var trialDir = "PostChannels";
            
            // Prefers the name of the first source channel, so the file name follows the input
            // channel. The output channel's own name is used only when no source is mapped.
            var channelName = sourceChannels.Any() ? sourceChannels.First().InternalName : chan.InternalName;
            var fileWriteFileName = $"{comp.Guid}_{channelName}_Normalized";
            
            // Removes every character that is invalid in a file name, so the name cannot escape
            // PostChannels; for example, "L/R" in a channel name becomes "LR".
            var cleanFileName = string.Join(string.Empty, fileWriteFileName.Where(c => !Path.GetInvalidFileNameChars().Contains(c))) + ".shpf";
            var trialDirPath = Path.Combine(_folderContents!.TrialDirectoryPath, trialDir);

            if (!Directory.Exists(trialDirPath))
                Directory.CreateDirectory(trialDirPath);

            // Writing to a Temp-prefixed file avoids clobbering an existing file of the final
            // name, which AddInFile deletes just before the move.
            var filePath = Path.Combine(trialDirPath, $"Temp{cleanFileName}");
            
            // Create the new components using a builder
            var compBuilder = new TrialComponentBuilder();
            // The builder first copies the whole component, then replaces its channel list with
            // only this channel.
            new FileComponentWrapper(comp).Inform(compBuilder);
            compBuilder.SetChannelBuilders([ new FileChannelWrapper(chan) ]);
            

            var modComp = compBuilder.Build();
            var modComps = new IFileComponent[] { modComp };
            
            var fileParams = new ShpfFileParameters();
            // This same parameter object is later used by AddInFile to pick the application type
            // and version.
            fileParams.GiveTrialInfo(old);
            
            var shpfFile = new ShpfWriter(
                m => DebugLog.Write(m), new FileWritingStream(filePath), fileParams);

            // Trigger offsets are carried over only when the old trial had the trigger enabled.
            if (old.IsStartTriggerEnabled)
            {
                shpfFile.SetStartTriggerOffset(old.StartTriggerOffset);
            }
            if (old.IsStopTriggerEnabled)
            {
                shpfFile.SetStopTriggerOffset(old.StopTriggerOffset);
            }
            
            // Initialize must run before WriteToFiles calls AddData.
            shpfFile.Initialize(modComps);
            
            // The first value is the relative path stored in the database; the last path is the
            // Temp file that is moved later.
            return new(Path.Combine(trialDir, cleanFileName), fileParams, modComps, filePath, shpfFile);
        }
        
        /// <summary>
        /// Chunks of up to 1000 frames are each passed to every writer, so frames are enumerated
        /// once. For example, 2500 frames and 3 writers give chunks of 1000, 1000 and 500, and 9
        /// AddData calls. CleanUp runs only after all data is added.
        /// </summary>
        private void WriteToFiles(
            IEnumerable<Dictionary<Guid, (ushort Status, List<double> Data)>> frames,
            IEnumerable<ShpfWriter> writers)
        {
            // Add data
            foreach (var chunk in frames.Chunk(1000))
            {
                foreach (var writer in writers)
                {
                    writer.AddData(chunk);
                }
            }
            
            foreach (var writer in writers)
            {
                writer.CleanUp();
            }
        }

        /// <summary>
        /// Reloads the trial, prunes its stored plot configuration to channels that still exist,
        /// then adds default plots and stacks made purely of the newly produced channels. Surviving
        /// stacks that match a default stack are extended with its new plots.
        /// </summary>
        private MasterBridgeTrial RefreshTrialFromFileSystem(
            IEnumerable<IFileComponent> comps)
        {
            var trialBuilder = ReloadTrial(new());
            var trial = trialBuilder.Build();
            // The default configuration is computed from the reloaded components and is the source
            // of new plots and stacks.
            var defaultConfig = _plotConfigurationManager.CreateDefaultPlotConfiguration(trial.Components, trial.CollectionLength);

            var newSensorGuids = trial.GetChannelGuids().ToHashSet();
            var removeMePlots = new HashSet<Guid>();

            foreach (var oldPlotType in trial.PlotConfiguration.Plots)
            {
                // Removes visibility entries for channels that no longer exist. A plot left with
                // no entries is marked for removal.
                var toRemove = oldPlotType.ChannelGuidVisibility.Keys.Except(newSensorGuids).ToList();

                foreach (var guidKey in toRemove)
                {
                    oldPlotType.ChannelGuidVisibility.Remove(guidKey);
                }

                if (oldPlotType.ChannelGuidVisibility.Count == 0)
                {
                    removeMePlots.Add(oldPlotType.PlotId);
                }
            }
            
            trial.PlotConfiguration.Plots.RemoveAll(p => removeMePlots.Contains(p.PlotId));

            foreach (var sp in trial.PlotConfiguration.StackedPlots)
            {
                // References to removed plots are stripped from stacks first, so stacks emptied by
                // this step can be dropped next.
                sp.InnerPlotGuids.RemoveAll(guid => removeMePlots.Contains(guid));
            }
            
            trial.PlotConfiguration.StackedPlots.RemoveAll(
                sp => sp.InnerPlotGuids.Count == 0);
            
            
            // Pair up plots:
            var oldPlotsToNewPlots = new Dictionary<MasterBridgePlot, MasterBridgePlot>();

            // A surviving plot is paired with the first default plot of the same type that shares
            // at least one channel. For example, an old plot over {a,b} pairs with a default plot
            // over {b,c} of the same type.
            foreach (var oldPlotType in trial.PlotConfiguration.Plots)
            {
                var matchingPlotType = defaultConfig
                    .Plots
                    .FirstOrDefault(newPlot =>
                        oldPlotType.Type == newPlot.Type && 
                        newPlot.ChannelGuidVisibility.Keys
                            .Intersect(oldPlotType.ChannelGuidVisibility.Keys).Any());

                if (matchingPlotType is not null)
                {
                    oldPlotsToNewPlots.Add(oldPlotType, matchingPlotType);
                }
            }
            
            // Pair up stacked plots
            var stackedPlotsToStackedPlots = new Dictionary<MasterBridgeStackedPlot, MasterBridgeStackedPlot>();

            // Built after pruning, so only surviving plots can be resolved.
            var oldMapping = trial.PlotConfiguration.Plots.ToDictionary(p => p.PlotId, p => p);

            foreach (var oldStack in trial.PlotConfiguration.StackedPlots)
            {
                // A stack is paired through its first inner plot that both survives and has a
                // default counterpart. The paired stack is the first default stack containing that
                // counterpart.
                var firstNewPlot = oldStack.InnerPlotGuids
                    .Where(oldMapping.ContainsKey)
                    .Select(guid => oldMapping[guid])
                    .Where(oldPlotsToNewPlots.ContainsKey)
                    .Select(old => oldPlotsToNewPlots[old])
                    .FirstOrDefault();

                if (firstNewPlot is not null)
                {
                    var correspondingNewStack = defaultConfig.StackedPlots
                        .FirstOrDefault(newStacked => newStacked.InnerPlotGuids.Contains(firstNewPlot.PlotId));
                    
                    if (correspondingNewStack is not null)
                    {
                        stackedPlotsToStackedPlots.Add(oldStack, correspondingNewStack);
                    }
                }
            }

            // New sensors are taken from the transform output, not from the reloaded trial, so
            // only freshly produced channels qualify.
            HashSet<Guid> newSensors = comps.SelectMany(c => c.FileChannels).Select(fc => fc.Guid).ToHashSet();
            
            var toAdd = new List<MasterBridgePlot>();

            foreach (var plot in defaultConfig.Plots)
            {
                // A default plot is added only if every channel it shows is new. All returns true
                // on an empty key set, so a plot with no channels also passes.
                if (plot.ChannelGuidVisibility.Keys.All(k => newSensors.Contains(k)))
                {
                    toAdd.Add(plot);
                }
            }

            var newPlotIds = toAdd.Select(p => p.PlotId).ToHashSet();
            var toAddStacked = new List<MasterBridgeStackedPlot>();

            foreach (var stacked in defaultConfig.StackedPlots)
            {
                // A default stack is added only when every inner plot was itself added above.
                if (stacked.InnerPlotGuids.All(guid => newPlotIds.Contains(guid)))
                {
                    toAddStacked.Add(stacked);
                }
            }
            
            trial.PlotConfiguration.Plots.AddRange(toAdd);
            trial.PlotConfiguration.StackedPlots.AddRange(toAddStacked);

            // Only plot ids that were actually added are appended, so a paired stack never
            // references plots missing from the configuration.
            foreach (var (vm, add) in stackedPlotsToStackedPlots)
            {
                // Corner case where we found a matching stacked plot, but every internal plot
                // didn't have a matching plot type
                vm.InnerPlotGuids.AddRange(
                    add.InnerPlotGuids.Where(guid => newPlotIds.Contains(guid)));
            }
            
            // Reset the plot configuration to whatever we just calculated
            _plotConfigurationManager.InitializeFromTrial(trial);
            // The manager was re-initialised just above, so subscribers see the merged
            // configuration.
            return trial;
        }

        /// <summary>
        /// Acts only when the file exists on disk. Its database record, if one matches the exact
        /// name, is removed with its channels and components, then the disk file is deleted.
        /// </summary>
        public void RemoveOldFileIfExists(string fileName)
        {
            var path = Path.Combine(_folderContents!.TrialDirectoryPath, fileName);
            if (File.Exists(path))
            {
                using (var context = _folderContents.ContextFactory.CreateDbContext())
                {
                    var dbTrial = context.Trials
                        .IncludeAllFiles()
                        .Single(t => t.TrialId == _folderContents.TrialId);
                
                    // SingleOrDefault throws if two SHPF records share this file name.
                    var shpfFileToRm = dbTrial
                        .ShpfFiles
                        .SingleOrDefault(trail =>
                            trail.FileName == fileName);

                    if (shpfFileToRm is not null)
                    {
                        context.Channels.RemoveRange(shpfFileToRm.Channels);

                        if (shpfFileToRm.Components != null)
                            context.Components.RemoveRange(shpfFileToRm.Components);
                
                        context.ShpfFiles.Remove(shpfFileToRm);
                        context.SaveChanges();
                    }
                }
                File.Delete(path);
            }
        }

        /// <summary>
        /// Loads the trial with all dependent models using a split query. The file reader fills the
        /// builder, then AddInfo adds markers, plot configuration and report input, so
        /// ConfigureWriters must have run.
        /// </summary>
        public TrialBuilder ReloadTrial(TrialBuilder builder)
        {
            using (var context = _folderContents!.ContextFactory.CreateDbContext())
            {
                var dbTrial = context.Trials
                    .IncludeAllDependentModels()
                    .AsSplitQuery()
                    .Single(t => t.TrialId == _folderContents.TrialId);

                var trialDirectoryPath = _folderContents.RepoManagement
                    .GetTrialDirectoryPath(dbTrial);
            
                var reader = dbTrial.GetReaderAndFileInformer(trialDirectoryPath, true);
                reader.Inform(builder);
                AddInfo(builder);

                return builder;
            }
        }

        /// <summary>
        /// Uses no instance state. It writes straight to the destination path and logs to the
        /// console, with frames chunked by 1000 and both trigger offsets defaulting to zero.
        /// </summary>
        public static void GenerateShpf(
            string destinationShpfPath, ShpfFileParameters fileParams,
            IEnumerable<Dictionary<Guid, (ushort Status, List<double> Data)>> frames,
            IEnumerable<IFileComponent> comps, ushort startOffset = 0, ushort stopOffset = 0)
        {
            var writer = new ShpfWriter(
                m => Console.WriteLine(m),
                fileParams, destinationShpfPath);
            
            fileParams.GenerateShpf(writer, frames.Chunk(1000), comps, startOffset, stopOffset);
        }

        /// <summary>
        /// fileName is relative to the trial directory. Any existing file and record under that
        /// name are removed first, because File.Move throws when the destination exists.
        /// </summary>
        private void AddInFile(string fileName, ShpfFileParameters fileParams, IEnumerable<IFileComponent> comps, string shpfFilePath)
        {
            // Move the file
            RemoveOldFileIfExists(fileName);
            var newPath = Path.Combine(_folderContents!.TrialDirectoryPath, fileName);
            File.Move(shpfFilePath, newPath);

            // Fix up trial
            using var context = _folderContents.ContextFactory.CreateDbContext();
            // A fresh context is opened after the move, so the loaded trial no longer holds the
            // removed record.
            var dbTrial = context.Trials
                .IncludeAllFiles()
                .Single(t => t.TrialId == _folderContents.TrialId);
            
            // Software must be created first
            var appType = fileParams.Software switch
            {
                EvrelixApplication.Trigno => ApplicationType.TrignoDaq,
                _ => ApplicationType.TrignoAvanti
            };
            
            // Any software other than Trigno maps to TrignoAvanti. The version string finds an
            // existing application version row or creates one.
            var appVersion = context.FindOrCreateAppVersion(appType, fileParams.SoftwareVersion.ToString());

            var toAddComps = new List<Component>();
            var toAddChannels = new List<Channel>();
            
            // Then cycle through until it makes sense, the components that match don't have to be created
            foreach (var comp in comps)
            {
                // Components are matched by Guid across all SHPF files of the trial.
                // SingleOrDefault throws if the same component Guid is recorded in more than one
                // file.
                var correspondingComponent = dbTrial.ShpfFiles.SelectMany(file => file.Components ?? Enumerable.Empty<Component>()).SingleOrDefault(c => c.Guid == comp.Guid);

                if (correspondingComponent == null)
                {
                    // For an unknown component, the component and all its channels are built
                    // together.
                    correspondingComponent = new FileComponentWrapper(comp)
                        .InformationTransfer(new Component.DbComponentBuilder())
                        .BuildImmutable();
                    
                    toAddComps.Add(correspondingComponent);
                    toAddChannels.AddRange(correspondingComponent.Channels);
                }
                else
                {
                    // For a component already stored, only channel rows are built, linked to that
                    // existing component.
                    toAddChannels.AddRange(comp.FileChannels.Select(chan =>
                        new FileChannelWrapper(chan)
                            .InformationTransfer(new Channel.DbChannelBuilder())
                            .BuildImmutable(correspondingComponent)));
                }
            }

            // The new file record owns only the newly built components, but it holds channels for
            // both new and existing components.
            dbTrial.AddShpfFile(fileName, appVersion, toAddComps, toAddChannels);
            
            context.SaveChanges();
        }

        /// <summary>
        /// An immutable bundle, set once by AttachFileSystem, of the database factory, repository
        /// manager, trial id and trial directory used by every file operation.
        /// </summary>
        private class FolderContents
        {
            public FolderContents(IDynamicDbContextFactory<FileManagementContext> contextFactory,
                RepositoryManager repoManager,
                int trialId, string trialDirPath)
            {
                ContextFactory = contextFactory;
                RepoManagement = repoManager;
                TrialId = trialId;
                TrialDirectoryPath = trialDirPath;
            }

            public IDynamicDbContextFactory<FileManagementContext> ContextFactory { get; }
            public RepositoryManager RepoManagement { get; }
            public int TrialId { get; }
            public string TrialDirectoryPath { get; }
        }
    }
}
