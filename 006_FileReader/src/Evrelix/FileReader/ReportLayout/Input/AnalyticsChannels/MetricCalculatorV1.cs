using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    /// <summary>
    /// Represents an individual metric calculation for a given report.
    /// </summary>
    public class MetricCalculatorV1 : VersionedJsonModel<MetricCalculator>
    {
        /// <summary>
        /// The metadata version, NOT the version of the app it was written by.
        /// </summary>
        /// <remarks>
        /// The app version will only differ when the file format/schema itself changes,
        /// as mentioned is source specific to the app that generated the file.
        /// </remarks>
        public MetricCalculatorV1()
            : base(1)
        {
        }

        /// <summary>
        /// Summary metrics using only cycle data from the complete repetitions between exercise start and stop triggers.
        /// </summary>
        public List<MetricCalculation> CycleMetrics { get; set; }

        /// <summary>
        /// Summary metrics using cycle data from the complete repetition between exercise start and stop triggers, point-by-point.
        /// </summary>
        public List<MetricCalculation> CyclePointMetrics { get; set; }

        /// <inheritdoc/>
        internal override MetricCalculator ConvertToLatestModelVersion()
        {
            // Both metric lists pass through as they are and may be null when absent from the
            // JSON.
            return new MetricCalculator(CycleMetrics, CyclePointMetrics);
        }
    }
}
