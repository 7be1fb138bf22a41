/*
 * Exports a trial to CSV. The full WriteFromTrial reads every frame and registers the trial's
 * components. It then converts the frames to per-channel series from startFrameIndex, drops
 * negative first-item samples at the edges, and adds event markers and metrics table data before
 * writing the file. WriteFromShpf first parses a file from disk into a trial, and the short
 * overload starts at frame 0 with the Excel flag off.
 */
using EldaDex.Extensions;
using EldaDex.Utility;
using FileReader.Interface;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models;
using FileUtility;
using FileUtility.File_System;
using FileUtility.File_Writers.Csv;
using FileUtility.File_Writers.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static FileUtility.C3DWriter;

namespace EldaDex.FileManagement.Csv
{
    public class CsvConverter
    {
        /// <summary>
        /// Shared across instances and used only by the static GetUnitName that each CsvWriter
        /// receives.
        /// </summary>
        private static readonly EnumConverters.UnitConverter _unitConverter = new EnumConverters.UnitConverter();
        private readonly ProjectInformation _projectInfo;

        internal CsvConverter(ProjectInformation projectInfo)
        {
            _projectInfo = projectInfo;
        }
        public bool WriteFromTrial(Models.MasterBridgeTrial trial, string csvPath, bool includeTimeSeries)
        {
            int startFrameIndex = 0;
            return WriteFromTrial(trial, csvPath, includeTimeSeries, startFrameIndex, false);
        }

        public bool WriteFromTrial(Models.MasterBridgeTrial trial, string csvPath, bool includeTimeSeries, int startFrameIndex, bool csvExcel)
        {
            var contextCsv = new CsvWriter(_projectInfo, GetUnitName);
            var ABdata = BuilderUtility.ReadAllFrames(trial);
            // Returns false without writing when no frame data can be read.
            if (ABdata == null)
            {
                return false;
            }
            contextCsv.ClearMetaData();
            Configure(contextCsv, trial.Components);

            var yTconverter = new EldaDex.API.Data.ShpfDataYTConverter(trial);

            var YTdata = yTconverter.GetYTData(ABdata, startFrameIndex, 0, trial.TotalNumConcatenatedFrames);
            // showTrigger is false, so negative first-item samples are removed from the first and
            // last segments.
            var cleanedYTData = CleanData(YTdata, trial.Components, false);
            contextCsv.AppendData(cleanedYTData);
            contextCsv.AddEventMarkers(trial.EventMarkerFile.EventMarkers);
            contextCsv.AddMetricsTableColumns(trial.MetricsTable.MetricsTableColumns);
            contextCsv.AddMetricsTableRows(trial.MetricsTable.MetricsTableRows);
            contextCsv.WriteDataToFile(csvPath, trial.RecordDate, trial.CollectionLength, includeTimeSeries, csvExcel);
            return true;
        }

        public bool WriteFromShpf(string shpfPath, string csvPath, bool includeTimeSeries)
        {
            var fileReader = new Evrelix.FileManager.Reader.EvrelixFileReader(shpfPath, debug: false);
            var trial = fileReader.ParsedTrial;
            // An empty csvPath writes beside the source, so run1.shpf becomes run1.csv. The trial
            // name is then taken from the CSV file name without its extension.
            if (csvPath == "")
            {
                csvPath = Path.ChangeExtension(shpfPath, ".csv");
            }
            var trialName = Path.GetFileNameWithoutExtension(csvPath);
            var mbTrial = EldaDex.Utility.DbMasterBridgeTrialFactory.CreateInstance(fileReader, trialName);
            return WriteFromTrial(mbTrial, csvPath, includeTimeSeries);
        }


        private void Configure(CsvWriter csvwriter, IEnumerable<EldaDex.Models.MasterBridgeComponent> components)
        {
            foreach (EldaDex.Models.MasterBridgeComponent component in components)
            {
                csvwriter.AddComponent(component);
            }
        }

        /// <summary>
        /// Returns one dictionary per input segment, keeping only the displayed channels of the
        /// given components. Unless showTrigger is set, samples whose first item is negative are
        /// removed from the first and last segments, so [(-0.5,a),(0,b),(0.5,c)] becomes
        /// [(0,b),(0.5,c)]. Each displayed channel must have a key in every segment, or the indexer
        /// throws.
        /// </summary>
        private static Dictionary<Guid, List<(double, double)>>[] CleanData(Dictionary<Guid, List<(double, double)>>[] data, IEnumerable<EldaDex.Models.MasterBridgeComponent> simulatedComponents, bool showTrigger = false)
        {
            // Input with no segments, or whose first segment has no channels, is returned as the
            // same array, unfiltered.
            if (data.Length == 0 || data[0].Count == 0)
            {
                return data;
            }
            var cleaned = new Dictionary<Guid, List<(double, double)>>[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                cleaned[i] = new Dictionary<Guid, List<(double, double)>>();
                foreach (var comp in simulatedComponents)
                {
                    foreach (var chan in comp.Channels.Where(c => c.DisplayChannel))
                    {
                        // With a single segment, index 0 is both first and last, so that segment
                        // is filtered.
                        if (!showTrigger && (i == 0 || i == data.Length - 1))
                        {
                            var values = data[i][chan.Guid];
                            var vals = new List<(double, double)>();
                            foreach (var tup in values)
                            {
                                if (tup.Item1 < 0)
                                {
                                }
                                else vals.Add(tup);
                            }
                            cleaned[i].Add(chan.Guid, vals);
                        }
                        else
                        {
                            cleaned[i].Add(chan.Guid, data[i][chan.Guid]);
                        }
                    }
                }
            }
            return cleaned;
        }

        
        /// <summary>
        /// Converts the file-format unit with UnitConverter before asking Channel for the display
        /// name, since that method takes the other unit type.
        /// </summary>
        private static string GetUnitName(FileReader.Shpf.Enums.Unit unit)
        {
            return SolmeLix.Channels.Channel.GetUnitName(_unitConverter.ToOther(unit));
        }
    }
}
