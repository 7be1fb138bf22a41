using EldaDex.Models;
using FileReader.Shpf.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EldaDex.FileManagement.Utility
{
    /// <summary>
    /// Class holding methods for creating a csv file given a MasterBridgeTrial.
    /// </summary>
    public class CsvExporter : Exporter
    {
        private bool _includeTimeSeries;
        private bool _csvExcel;

        /// <summary>
        /// Default constuctor for the CsvExporter
        /// </summary>
        /// <param name="includeTimeSeries"></param>
        /// <param name="csvExcel"></param>
        public CsvExporter(bool includeTimeSeries = false, bool csvExcel = false) :
            base(false, false, true)
        {
            _includeTimeSeries = includeTimeSeries;
            _csvExcel = csvExcel;
        }

        /// <summary>
        /// Writes a csv file with the given parameters.  Trimming (reference and concat frames)
        /// do not affect csv output, but trimmed component data can filter displayed channels (data
        /// from guids is still saved even if trim data leads to the ref/concat frames being out of range of
        /// displayed components). Sensor samples with differing sampling rates cannot be concatenated
        /// (syncSamplingRates is ignored).
        /// </summary>
        /// <param name="exportTo"></param>
        /// <param name="fileUtility"></param>
        /// <param name="trial"></param>
        public override async Task Export(string exportTo, FileUtilityBridge fileUtility, MasterBridgeTrial trial)
        {
            // The start frame is read from TrimConfig after processing; when no trim is configured
            // it defaults to 0.
            MasterBridgeTrial newTrial = await ProcessTrial(trial);

            var startFrameIndex = TrimConfig?.Item1 ?? 0;

            // The start frame is divided by FrameConcatenationLength using integer division, so it
            // is converted to a concatenated-frame index. For example, start frame 10 with a
            // length of 4 gives 2.
            fileUtility.CsvConverter.WriteFromTrial(
                newTrial,
                exportTo,
                _includeTimeSeries,
                startFrameIndex / newTrial.FrameConcatenationLength,
                _csvExcel);
        }

        /// <summary>
        /// Gets the file extension of CSV
        /// </summary>
        /// <returns>the file extension of the file this exporter writes</returns>
        public override string GetExtension() => "csv";
    }
}
