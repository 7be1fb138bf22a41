using Evrelix.FileReader.ReportLayout.Metrics;
using Evrelix.FileReader.ReportLayout.Models;
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    /// <summary>
    /// Represents a report that has been generated from a source file.
    /// </summary>
    public class GeneratedReportV1 : VersionedJsonModel<GeneratedReportData>
    {
        /// <summary>
        /// The metadata version, NOT the version of the app it was written by.
        /// </summary>
        /// <remarks>
        /// The app version will only differ when the file format/schema itself changes,
        /// as mentioned is source specific to the app that generated the file.
        /// </remarks>
        public GeneratedReportV1()
            : base(1)
        {
        }

        /// <summary>
        /// The groups for this report.
        /// </summary>
        public TemplateInput TemplateInput { get; set; }

        /// <summary>
        /// The layout of charts and summary metrics to display for the given report file, as well as displaying
        /// the summary metrics for trigger metadata and activity aggregation.
        /// </summary>
        public PageLayout PageLayout { get; set; }

        /// <summary>
        /// Builds a summarized table layout according to a given set of params and calculates the summary table values.
        /// </summary>
        public MetricCalculator MetricCalculator { get; set; }

        /// <inheritdoc/>
        internal override GeneratedReportData ConvertToLatestModelVersion()
        {
            // The nested template input, page layout and metric calculator were already converted
            // by their own converters during deserialization, so they pass through here as they
            // are.
            return new GeneratedReportData(
                TemplateInput,
                PageLayout,
                MetricCalculator);
        }
    }
}
