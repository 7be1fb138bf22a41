/*
 * Copies one trial to an export location. It loads the trial from the application database into a
 * bridge trial, runs it through the TrialProcessor and writes out the result.
 * CopyTrialFilesToExportDirectoryAsync drives the flow. First, CreateNewTrial builds the database
 * Trial for the export context, grouping the processed channels into SHPF files named after the
 * old files that held them. Then WriteFromTrial writes one SHPF file per entry of that Trial, plus
 * four JSON side files. The _trial and _exportContext fields carry the current call's inputs into
 * CreateNewTrial, so they must be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using FileUtility.File_Writers;
using FileUtility.File_Writers.EventMarkers;
using FileUtility.File_Writers.MetricsTable;
using FileUtility.File_Writers.PlotConfiguration;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.FileManagement.Exporters;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;
using EldaDex.Utility;
using Component = Evrelix.FileManager.FileManagement.Model.Component;
using Channel = Evrelix.FileManager.FileManagement.Model.Channel;
using Context = Evrelix.FileManager.FileManagement.Context.FileManagementContext;
using Enums = Evrelix.FileManager.FileManagement.Enums;
using Microsoft.EntityFrameworkCore;
using System.IO;
using System.Threading.Tasks;
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.DataAdapter;
using FileReader.Shpf.Enums;
using EldaDex.Models;
using EldaDex.FileManagement.Utility;

namespace EldaDex.FileManagement.Shpf
{
    public class AdvancedTrialFileCopier : ITrialFileCopier
    {
        private readonly IDbContextFactory<Context> _appContextFactory;
        private readonly RepositoryManager _repoManager;
        private TrialProcessor _trialProcessor;
        private readonly string _appVersion;
        private readonly ApplicationType _appType;
        /// <summary>
        /// Set on each CopyTrialFilesToExportDirectoryAsync call and read by CreateNewTrial for the
        /// name, guid, date, trigger setting, comments and tags of the copy; a later call
        /// overwrites it.
        /// </summary>
        private Trial _trial;
        /// <summary>
        /// Database context of the export destination; tags and the application version are found
        /// or created here, not in the application database.
        /// </summary>
        private Context _exportContext;

        public AdvancedTrialFileCopier(IDbContextFactory<Context> appContextFactory, RepositoryManager repoManager,
            TrialProcessor trialProcessor, ApplicationType appType, string appVersion)
        {
            _appContextFactory = appContextFactory;
            _repoManager = repoManager;
            _trialProcessor = trialProcessor;
            _appVersion = appVersion;
            _appType = appType;
        }

        public async Task<Trial> CopyTrialFilesToExportDirectoryAsync(Trial trial, string appTrialFilesDirectory,
            string exportedTrialFilesDirectory, Context exportContext)
        {
            _trial = trial;
            _exportContext = exportContext;

            using MasterBridgeTrial originalBridgeTrial = await DbMasterBridgeTrialFactory.CreateInstanceAsync(
                _appContextFactory, _repoManager, _trial.TrialId);


            using MasterBridgeTrial newBridgeTrial = await _trialProcessor.ProcessTrial(originalBridgeTrial);
            // CreateNewTrial must run before writing, because WriteDataToFile takes its file list
            // and channel split from the returned Trial's ShpfFiles.
            Trial newTrial = await CreateNewTrial(newBridgeTrial, trial);
            await WriteFromTrial(newBridgeTrial, newTrial, exportedTrialFilesDirectory);
            
            // The using declarations above dispose both bridge trials only after this return, once
            // every file has been written from them.
            return newTrial;
        }

        
        /// <summary>
        /// Writes the SHPF data files first, then the event marker, metrics table, plot and
        /// analytics JSON files; the JSON names match the generic files CreateNewTrial registers.
        /// Every step runs synchronously and the result is always true, so failures surface only as
        /// exceptions.
        /// </summary>
        public async Task<bool> WriteFromTrial(MasterBridgeTrial trial, Trial dbTrial, string exportedTrialFilesDirectory)
        {
            WriteDataToFile(exportedTrialFilesDirectory, trial, dbTrial);
            WriteEventMarkers(exportedTrialFilesDirectory, trial);
            WriteMetricsTable(exportedTrialFilesDirectory, trial);
            WritePlotConfiguration(exportedTrialFilesDirectory, trial);
            WriteAnalyticsConfiguration(exportedTrialFilesDirectory, trial);
            return true;
        }

        /// <summary>
        /// For each SHPF file of dbTrial, builds a bridge trial holding just that file's channels
        /// and writes it to parentDirectory combined with the file name.
        /// </summary>
        private void WriteDataToFile(string parentDirectory, MasterBridgeTrial trial, Trial dbTrial)
        {
            foreach (var shpfFile in dbTrial.ShpfFiles)
            {
                List<MasterBridgeComponent> components = new List<MasterBridgeComponent>();
                // Components are gathered from all files, not just this one, because
                // CreateNewTrial lists a component only under the first file that uses it while
                // its channels can be spread over several files; the channel filter below narrows
                // each component to this file.
                foreach (Component comp in dbTrial.ShpfFiles.SelectMany(file => file.Components))
                {
                    // First throws InvalidOperationException when no bridge component has the
                    // database component's guid.
                    IFileComponent fileComponent = trial.Components.First(c => c.Guid == comp.Guid);

                    IEnumerable<IFileChannel> fileChannels =
                        fileComponent.FileChannels.Where(fc => shpfFile.Channels.Any(dbc => dbc.Guid == fc.Guid));
                    // Components with no channel in this file are skipped, so each file gets only
                    // the components it actually stores.
                    if (fileChannels.Any())
                    {
                        MasterBridgeComponent.TrialComponentBuilder compBuilder = new MasterBridgeComponent.TrialComponentBuilder();
                        new FileComponentWrapper(fileComponent).Inform(compBuilder);
                        compBuilder.SetChannelBuilders(
                            fileChannels.Select(c => new FileChannelWrapper(c)));
                        components.Add(compBuilder.Build());
                    }
                }
                
                // The source data stream is wrapped with the guids of the kept channels, so only
                // this file's channels reach the writer.
                ChannelAllowlistDataStream dataStream = new ChannelAllowlistDataStream(trial.DataStream,
                    components.SelectMany(c => c.Channels).ConvertToGuids());
                
                var trialBuilder = new MasterBridgeTrial.TrialBuilder();
                // Trial-level information is taken from the full bridge trial; the filtered
                // components and the wrapped stream then replace the originals.
                new FileTrialShpfWrapper(trial).Inform(trialBuilder);
                trialBuilder.SetComponents(components.Select(c => new FileComponentWrapper(c)));
                trialBuilder.DataStream = dataStream;
                MasterBridgeTrial newTrial = trialBuilder.Build();

                
                ShpfFileParameters parameters = new ShpfFileParameters(EvrelixApplication.TrignoMasterBridge, 1, ProcessorType.Nucleus);
                string path = Path.Combine(parentDirectory, shpfFile.FileName);
                string directory = Path.GetDirectoryName(path);
                // FileName may contain a subfolder, e.g. "sub/a.shpf" gives parentDirectory/sub,
                // which is created first so opening the writing stream does not fail.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                
                // Messages from the writer are passed on to DebugLog.
                parameters.WriteTrial(newTrial, new FileWritingStream(path), 
                    s => DebugLog.Write(s));
            }
        }

        /// <summary>
        /// Writes the trial's markers, marker pairs, groups and tree structure to eventmarker.json
        /// in the given directory.
        /// </summary>
        private void WriteEventMarkers(string tempShpfFileDirectory, MasterBridgeTrial trial)
        {
            var markerPath = Path.Combine(tempShpfFileDirectory, "eventmarker.json");

            EventMarkerFileWriter markerWriter = FileUtilityBridge.CreateEventMarkerFileWriter(markerPath);

            var eventMarkerFile = trial.EventMarkerFile;
            markerWriter.AddEventMarkers(eventMarkerFile.EventMarkers);
            markerWriter.AddEventMarkerPairs(eventMarkerFile.EventMarkerPairs);
            markerWriter.AddEventMarkerGroups(eventMarkerFile.EventMarkerGroups);
            markerWriter.SetTreeStructure(eventMarkerFile.EventMarkerTreeStructure);

            markerWriter.Save(true);
        }

        /// <summary>
        /// Columns are added before rows, then metricstable.json is saved.
        /// </summary>
        private void WriteMetricsTable(string tempShpfFileDirectory, MasterBridgeTrial trial)
        {
            var metricsTablePath = Path.Combine(tempShpfFileDirectory, "metricstable.json");
            MetricsTableFileWriter metricsWriter = FileUtilityBridge.CreateMetricsTableFileWriter(metricsTablePath);

            metricsWriter.AddMetricsTableColumns(trial.MetricsTable.MetricsTableColumns);
            metricsWriter.AddMetricsTableRows(trial.MetricsTable.MetricsTableRows);
            metricsWriter.Save(true);
        }

        private void WritePlotConfiguration(string tempShpfFileDirectory, MasterBridgeTrial trial)
        {
            var plotConfigPath = Path.Combine(tempShpfFileDirectory, "plotconfiguration.json");
            PlotConfigurationFileWriter plotConfigWriter = FileUtilityBridge.CreatePlotConfigurationFileWriter(plotConfigPath);
            
            plotConfigWriter.UpdatePlotConfiguration(trial.PlotConfiguration);

            plotConfigWriter.Save(true);
        }

        /// <summary>
        /// The analytics file is filled from the trial's ReportInput.
        /// </summary>
        private void WriteAnalyticsConfiguration(string tempShpfFileDirectory, MasterBridgeTrial trial)
        {
            var analyticsConfigPath =
                Path.Combine(tempShpfFileDirectory, "analyticsconfiguration.json");
            AnalyticsConfigurationFileWriter analyticsConfigWriter =
                FileUtilityBridge.CreateAnalyticsConfigurationFileWriter(analyticsConfigPath);
            
            analyticsConfigWriter.UpdateAnalyticsConfiguration(trial.ReportInput);
            
            analyticsConfigWriter.Save(true);
        }

        /// <summary>
        /// Builds the export database Trial. It copies name, guid, date, trigger setting, comments
        /// and tags from _trial and sets the processed collection length. It then adds one SHPF
        /// file per group from GetNewFiles, with that group's components and channels, plus the
        /// four JSON side files.
        /// </summary>
        private async Task<Trial> CreateNewTrial(MasterBridgeTrial trial, Trial oldTrial)
        {
            IEnumerable<Component> components = ConvertToComponents(trial.Components);
            Trial newTrial = new Trial(_trial.Name, _trial.Guid, _trial.CollectionDate, _trial.TriggerSetting);

            newTrial.Comments = _trial.Comments;
            
            foreach (var tag in _trial.Tags)
            {
                // Tags are looked up by type and name in the export context and created there when
                // missing, so the copy references export-side tag rows.
                newTrial.AddTag(await _exportContext.FindOrCreateTagAsync(tag.Type, tag.Name), false, null);
            }

            ApplicationVersion applicationVersion =
                await _exportContext.FindOrCreateAppVersionAsync(_appType, _appVersion);
            newTrial.SetCollectionLength(trial.CollectionLength);

            //Each entry represents a new file that needs to be created for the trial
            List<(string Name, List<IFileChannel> Channels)> fileToChannels = GetNewFiles(trial, oldTrial);
            // Tracks components already attached to a file: a component whose channels span two
            // files is listed only under the first file in GetNewFiles order, while its channels
            // go to every file that holds them.
            HashSet<Guid> alreadyAddedComponent = new HashSet<Guid>();
            foreach ((string name, List<IFileChannel> fileChannels) in fileToChannels)
            {
                var correspondingComponents = new List<Component>();
                var correspondingChannels = new List<Channel>();
                
                foreach (Component comp in components)
                {
                    // Channels are matched by guid; e.g. a component with channels A, B and C and
                    // a file group holding B gives addChannels [B].
                    var addChannels = comp.Channels.Where(c => fileChannels.Any(fc => fc.Guid == c.Guid)).ToList();
                    if (addChannels.Any())
                    {
                        if (!alreadyAddedComponent.Contains(comp.Guid))
                        {
                            correspondingComponents.Add(comp);
                            alreadyAddedComponent.Add(comp.Guid);
                        }

                        //Sending all channels and components that are present in the original file to avoid attempts 
                        //to find corresponding entries in the database.
                        correspondingChannels.AddRange(addChannels);
                    }
                }

                newTrial.AddShpfFile(name, applicationVersion, correspondingComponents,correspondingChannels);
            }

            // These names must match the paths used by the Write methods, so the registered files
            // point at what is actually written.
            newTrial.AddGenericFile("eventmarker.json", FileType.EventMarker);
            newTrial.AddGenericFile("metricstable.json", FileType.MetricsTable);
            newTrial.AddGenericFile("plotconfiguration.json",
                FileType.PlotConfiguration);
            newTrial.AddGenericFile("analyticsconfiguration.json", FileType.AnalyticsConfiguration);

            return newTrial;
        }

        /// <summary>
        /// Groups the processed trial's channels by the old SHPF file that held a channel with the
        /// same guid; channels found in no old file go to main.shpf. Old files with no remaining
        /// channel get no entry.
        /// </summary>
        private List<(string Name, List<IFileChannel> Channels)> GetNewFiles(MasterBridgeTrial trial, Trial oldTrial)
        {
            var fileNameToChannels = new List<(string Name,  List<IFileChannel> Channels)>();
            foreach (IFileChannel channel in trial.GetChannels())
            {
                ShpfFile file = oldTrial.ShpfFiles.FirstOrDefault(f => f.Channels.Any(c => c.Guid == channel.Guid));
                string fileName = file?.FileName ?? "main.shpf";
                (string Name, List<IFileChannel> Channels) pair = fileNameToChannels.FirstOrDefault(pair => pair.Name == fileName);
                // FirstOrDefault returns a default tuple with a null Name when no group exists
                // yet. A found tuple is a copy, but its Channels list is the same object, so the
                // Add below updates the stored group.
                if (pair.Name == null)
                {
                    pair = (fileName, new List<IFileChannel>());
                    fileNameToChannels.Add(pair);
                }
                pair.Channels.Add(channel);
            }
            
            // Sort puts main.shpf first, then the rest by position in the old trial; e.g. old
            // files [a.shpf, main.shpf, b.shpf] give main.shpf, a.shpf, b.shpf.
            var oldFiles = oldTrial.ShpfFiles.Select(file => file.FileName).ToList();
            //Ensures that the main file is the first file in the returned list
            return fileNameToChannels.OrderByDescending(pair => pair.Name == "main.shpf")
                .ThenBy(pair => oldFiles.IndexOf(pair.Name)).ToList();
        }

        /// <summary>
        /// Builds an immutable database Component for each bridge component through its wrapper,
        /// keeping the input order.
        /// </summary>
        private IEnumerable<Component> ConvertToComponents(IEnumerable<IFileComponent> fileWriterComponents)
        {
            var components = new List<Component>();
            foreach (IFileComponent c in fileWriterComponents)
            {
                components.Add(new FileComponentWrapper(c).InformationTransfer(new Component.DbComponentBuilder())
                    .BuildImmutable());
            }

            return components;
        }
    }
}
