/*
 * Builds the writers and writing contexts for a trial's output files: SHPF data files and JSON
 * side files for event markers, metrics tables, plot configuration and analytics configuration.
 * Most file kinds have two context factories. The trial form registers the file name on the Trial,
 * gets the trial directory from the RepositoryManager, and then calls the path form. The path form
 * checks the extension and creates the parent directory before it constructs the writer, so a bad
 * extension throws before any directory is made. Contexts take a logger from
 * DebugLog.LoggerFactory, and SHPF writers log through DebugLog.Write.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;
using EldaDex.FileManagement.Csv;
using EldaDex.FileManagement.Database;
using EldaDex.FileManagement.EventMarkers;
using EldaDex.FileManagement.Hpf;
using EldaDex.FileManagement.MetricsTable;
using EldaDex.FileManagement.PlotConfiguration;
using EldaDex.FileManagement.Shpf;
using EldaDex.Models;
using EldaDex.Utility;
using FileReader.Interface;
using FileReader.Shpf.Enums;
using FileUtility;
using FileUtility.File_Writers;
using FileUtility.File_Writers.EventMarkers;
using FileUtility.File_Writers.MetricsTable;
using FileUtility.File_Writers.PlotConfiguration;
using FileUtility.File_System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace EldaDex.FileManagement
{
    public class FileUtilityBridge
    {
        /// <summary>
        /// Only the CSV converter receives the project information; the HPF and C3D converters are
        /// built without arguments, once per bridge.
        /// </summary>
        public FileUtilityBridge(ProjectInformation projectInfo)
        {
            CsvConverter = new CsvConverter(projectInfo);
            HpfConverter = new HpfConverter();
            C3DConverter = new EldaDex.FileManagement.C3D.C3dConverter();
        }

        public CsvConverter CsvConverter { get; }
        public HpfConverter HpfConverter { get; }
        public EldaDex.FileManagement.C3D.C3dConverter C3DConverter { get; }


        /// <summary>
        /// The two flags are OR-ed into one TriggerSetting. For example, start only gives Start,
        /// both give Start|Stop, and neither leaves None.
        /// </summary>
        internal Trial CreateDbTrial(string trialName, bool isStartTriggerEnabled = false, bool isStopTriggerEnabled = false)
        {
            Evrelix.FileManager.FileManagement.Enums.TriggerSetting triggerSetting = Evrelix.FileManager.FileManagement.Enums.TriggerSetting.None;

            if (isStartTriggerEnabled)
            {
                triggerSetting |= Evrelix.FileManager.FileManagement.Enums.TriggerSetting.Start;
            }

            if (isStopTriggerEnabled)
            {
                triggerSetting |= Evrelix.FileManager.FileManagement.Enums.TriggerSetting.Stop;
            }

            return new Trial(trialName, triggerSetting);
        }

        /// <summary>
        /// Path-only form: no Trial or repository is involved, so nothing records that this file
        /// exists.
        /// </summary>
        internal IShpfFileWritingContext CreateShpfFileWritingContext(List<MasterBridgeComponent> components, string filePath, bool isStartTriggerEnabled = false, bool isStopTriggerEnabled = false)
        {
            ShpfWriter shpfWriter = CreateShpfWriter(filePath, isStartTriggerEnabled, isStopTriggerEnabled);

            return CreateShpfFileWritingContext(shpfWriter, components);
        }

        /// <summary>
        /// The trigger flags are read back from the trial's own TriggerSetting, so the SHPF header
        /// matches what CreateDbTrial stored. The SHPF model is added to the trial before the
        /// writer is created. If the extension check then throws, the trial already holds the
        /// entry.
        /// </summary>
        internal IShpfFileWritingContext CreateDbShpfFileWritingContext(Trial trial, List<MasterBridgeComponent> components, ApplicationVersion applicationVersion, RepositoryManager repoManager, string shpfFileName)
        {
            string shpfFilePath = Path.Combine(repoManager.GetTrialDirectoryPath(trial), shpfFileName);

            bool isStartTriggerEnabled = trial.TriggerSetting.HasFlag(TriggerSetting.Start);
            bool isStopTriggerEnabled = trial.TriggerSetting.HasFlag(TriggerSetting.Stop);

            trial.AddShpfModel(components, applicationVersion, shpfFileName);

            ShpfWriter shpfWriter = CreateShpfWriter(shpfFilePath, isStartTriggerEnabled, isStopTriggerEnabled);
            ShpfFileWritingContext shpfFileWritingContext = CreateShpfFileWritingContext(shpfWriter, components);

            // The plain context is wrapped together with the trial, so the returned context
            // carries the trial alongside the file writer.
            return new DbDependentShpfFileWritingContext(shpfFileWritingContext, trial);
        }

        /// <summary>
        /// Path form shared by the trial overload. The extension is validated before the directory
        /// is created, and only then is the writer constructed.
        /// </summary>
        internal EventMarkerFileWritingContext CreateEventMarkerFileWritingContext(string filePath)
        {
            ValidateFileExtension(filePath, ".json");
            CreateParentDirIfNotExists(filePath);

            ILogger<EventMarkerFileWritingContext>? logger = DebugLog.LoggerFactory.CreateLogger<EventMarkerFileWritingContext>();
            EventMarkerFileWriter writer = new EventMarkerFileWriter(filePath);

            return new EventMarkerFileWritingContext(logger, writer);
        }

        /// <summary>
        /// Registers the file as an EventMarker on the trial first, then resolves it into the
        /// trial's directory. A name without ".json" is registered and then rejected by the path
        /// overload.
        /// </summary>
        internal EventMarkerFileWritingContext CreateEventMarkerFileWritingContext(Trial trial, RepositoryManager repoManager, string eventMarkerFileName)
        {
            trial.AddGenericFile(eventMarkerFileName, FileType.EventMarker);

            string directoryPath = repoManager.GetTrialDirectoryPath(trial);
            string filePath = Path.Combine(directoryPath, eventMarkerFileName);

            return CreateEventMarkerFileWritingContext(filePath);
        }

        /// <summary>
        /// Static variant that returns a bare writer with the same extension and directory handling
        /// but no logger or context around it.
        /// </summary>
        internal static EventMarkerFileWriter CreateEventMarkerFileWriter(string filePath)
        {
            ValidateFileExtension(filePath, ".json");
            CreateParentDirIfNotExists(filePath);

            return new EventMarkerFileWriter(filePath);
        }

        /// <summary>
        /// Same sequence as the event marker path form, but it produces a metrics table context.
        /// </summary>
        internal MetricsTableFileWritingContext CreateMetricsTableFileWritingContext(string filePath)
        {
            ValidateFileExtension(filePath, ".json");
            CreateParentDirIfNotExists(filePath);

            ILogger<MetricsTableFileWritingContext>? logger = DebugLog.LoggerFactory.CreateLogger<MetricsTableFileWritingContext>();
            MetricsTableFileWriter writer = new MetricsTableFileWriter(filePath);

            return new MetricsTableFileWritingContext(logger, writer);
        }

        /// <summary>
        /// Registers the name as FileType.MetricsTable before the path is built and validated.
        /// </summary>
        internal MetricsTableFileWritingContext CreateMetricsTableFileWritingContext(Trial trial, RepositoryManager repoManager, string metricsTableFileName)
        {
            trial.AddGenericFile(metricsTableFileName, FileType.MetricsTable);

            string directoryPath = repoManager.GetTrialDirectoryPath(trial);
            string filePath = Path.Combine(directoryPath, metricsTableFileName);

            return CreateMetricsTableFileWritingContext(filePath);
        }

        internal static MetricsTableFileWriter CreateMetricsTableFileWriter(string filePath)
        {
            ValidateFileExtension(filePath, ".json");
            CreateParentDirIfNotExists(filePath);

            return new MetricsTableFileWriter(filePath);
        }

        /// <summary>
        /// Registers the name as FileType.PlotConfiguration, then delegates to the path overload
        /// below.
        /// </summary>
        internal PlotConfigurationFileWritingContext CreatePlotConfigurationFileWritingContext(Trial trial, RepositoryManager repoManager, string plotConfigFileName)
        {
            trial.AddGenericFile(plotConfigFileName, FileType.PlotConfiguration);

            string directoryPath = repoManager.GetTrialDirectoryPath(trial);
            string filePath = Path.Combine(directoryPath, plotConfigFileName);

            return CreatePlotConfigurationFileWritingContext(filePath);
        }

        internal PlotConfigurationFileWritingContext CreatePlotConfigurationFileWritingContext(string filePath)
        {
            ValidateFileExtension(filePath, ".json");
            CreateParentDirIfNotExists(filePath);

            ILogger<PlotConfigurationFileWritingContext>? logger = DebugLog.LoggerFactory.CreateLogger<PlotConfigurationFileWritingContext>();
            PlotConfigurationFileWriter writer = new PlotConfigurationFileWriter(filePath);

            return new PlotConfigurationFileWritingContext(logger, writer);
        }

        internal static PlotConfigurationFileWriter CreatePlotConfigurationFileWriter(string filePath)
        {
            ValidateFileExtension(filePath, ".json");
            CreateParentDirIfNotExists(filePath);

            return new PlotConfigurationFileWriter(filePath);
        }

        /// <summary>
        /// Registers the name as FileType.AnalyticsConfiguration, then joins it to the trial
        /// directory and delegates to the path form.
        /// </summary>
        internal AnalyticsConfigurationFileWritingContext CreateAnalyticsConfigurationFileWritngContext(Trial trial, RepositoryManager repoManager, string analyticsConfigFileName)
        {
            trial.AddGenericFile(analyticsConfigFileName, FileType.AnalyticsConfiguration);

            string directoryPath = repoManager.GetTrialDirectoryPath(trial);
            string filePath = Path.Combine(directoryPath, analyticsConfigFileName);

            return CreateAnalyticsConfigurationFileWritingContext(filePath);
        }

        internal AnalyticsConfigurationFileWritingContext CreateAnalyticsConfigurationFileWritingContext(string filePath)
        {
            ValidateFileExtension(filePath, ".json");
            CreateParentDirIfNotExists(filePath);

            ILogger<AnalyticsConfigurationFileWritingContext>? logger = DebugLog.LoggerFactory.CreateLogger<AnalyticsConfigurationFileWritingContext>();
            AnalyticsConfigurationFileWriter writer = new AnalyticsConfigurationFileWriter(filePath);

            return new AnalyticsConfigurationFileWritingContext(logger, writer);
        }

        internal static AnalyticsConfigurationFileWriter CreateAnalyticsConfigurationFileWriter(string filePath)
        {
            ValidateFileExtension(filePath, ".json");
            CreateParentDirIfNotExists(filePath);

            return new AnalyticsConfigurationFileWriter(filePath);
        }

        /// <summary>
        /// The list is handed over as IEnumerable&lt;IFileComponent&gt;, which relies on
        /// MasterBridgeComponent implementing IFileComponent.
        /// </summary>
        private static ShpfFileWritingContext CreateShpfFileWritingContext(ShpfWriter writer, List<MasterBridgeComponent> components)
        {
            IEnumerable<IFileComponent> fileComponents = components;
            ILogger<ShpfFileWritingContext>? logger = DebugLog.LoggerFactory.CreateLogger<ShpfFileWritingContext>();

            return new ShpfFileWritingContext(logger, writer, fileComponents);
        }

        /// <summary>
        /// Only the two trigger flags vary here; the application value, the numeric argument and
        /// ProcessorType.BaseStation are fixed for every SHPF file made through the context
        /// factories.
        /// </summary>
        private static ShpfWriter CreateShpfWriter(string filePath, bool isStartTriggerEnabled, bool isStopTriggerEnabled)
        {
            ValidateFileExtension(filePath, ".shpf");
            CreateParentDirIfNotExists(filePath);
            ShpfFileParameters parameters =
                        new ShpfFileParameters(
                            EvrelixApplication.DBSM_2_5,
                            1,
                            isStartTriggerEnabled,
                            isStopTriggerEnabled,
                            ProcessorType.BaseStation
                        );

            return new ShpfWriter(m => DebugLog.Write(m), parameters, filePath);
        }

        /// <summary>
        /// Lets callers supply complete ShpfFileParameters, while keeping the same extension check
        /// and directory creation as the private overload.
        /// </summary>
        internal static ShpfWriter CreateShpfWriter(string filePath, ShpfFileParameters parameters)
        {
            ValidateFileExtension(filePath, ".shpf");
            CreateParentDirIfNotExists(filePath);

            return new ShpfWriter(m => DebugLog.Write(m), parameters, filePath);
        }

        /// <summary>
        /// EndsWith without a comparison argument is case-sensitive. For example, "run.json"
        /// passes, but "run.JSON" throws an ArgumentException naming filePath.
        /// </summary>
        private static void ValidateFileExtension(string filePath, string expectedFileExtension)
        {
            if (!filePath.EndsWith(expectedFileExtension))
            {
                throw new ArgumentException($"Invalid file path: missing \"{expectedFileExtension}\" file extension", nameof(filePath));
            }
        }

        /// <summary>
        /// The parent is everything before the last backslash. For example, "C:\\data\\t1\\a.json"
        /// gives "C:\\data\\t1". A path with no backslash makes LastIndexOf return -1, and
        /// Substring then throws ArgumentOutOfRangeException.
        /// </summary>
        private static void CreateParentDirIfNotExists(string filePath)
        {
            int lastSlashIndex = filePath.LastIndexOf('\\');
            string parentDirPath = filePath.Substring(0, lastSlashIndex);

            if (!Directory.Exists(parentDirPath))
            {
                // CreateDirectory also creates any missing intermediate directories.
                Directory.CreateDirectory(parentDirPath);
            }
        }


    }
}
