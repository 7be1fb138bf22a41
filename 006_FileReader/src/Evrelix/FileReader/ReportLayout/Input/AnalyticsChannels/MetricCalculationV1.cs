using Evrelix.FileReader.ReportLayout.Enums;
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    /// <summary>
    /// Represents a single calculation for a particular summary metric.
    /// </summary>
    public class MetricCalculationV1 : VersionedJsonModel<MetricCalculation>
    {
        /// <summary>
        /// The metadata version, NOT the version of the app it was written by.
        /// </summary>
        /// <remarks>
        /// The app version will only differ when the file format/schema itself changes,
        /// as mentioned is source specific to the app that generated the file.
        /// </remarks>
        public MetricCalculationV1()
            : base(1)
        {
        }

        /// <summary>
        /// The ID of the channel this metric belongs to.
        /// For channel amplitude metrics this is just the guid of the channel that is calculated.
        /// For comparison metrics this is the channel that is used as the primary comparisoned channel.
        /// </summary>
        public Guid ReportChannelId { get; set; }

        /// <summary>
        /// The type from the enum of the calculation.
        /// </summary>
        public CalculationType CalculationType { get; set; }

        /// <summary>
        /// The generated calculation.
        /// </summary>
        public List<double> Data { get; set; }

        /// <summary>
        /// The Unit of this calculation.
        /// </summary>
        public global::FileReader.Shpf.Enums.Unit Unit { get; set; }

        /// <inheritdoc/>
        internal override MetricCalculation ConvertToLatestModelVersion()
        {
            // Data is a list of values per calculation and is handed over without being checked,
            // so it may be null or empty.
            return new MetricCalculation(
                ReportChannelId,
                CalculationType,
                Data,
                Unit);
        }
    }
}
