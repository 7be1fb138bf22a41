using Evrelix.FileReader.ReportLayout.Input.GroupSelectors;
using FileReader.Json;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    /// <summary>
    /// Represents a single analytics channel within a report.
    /// </summary>
    public class AnalyticsChannelV1 : VersionedJsonModel<AnalyticsChannel>
    {
        /// <summary>
        /// The metadata version, NOT the version of the app it was written by.
        /// </summary>
        /// <remarks>
        /// The app version will only differ when the file format/schema itself changes,
        /// as mentioned is source specific to the app that generated the file.
        /// </remarks>
        public AnalyticsChannelV1()
            : base(1)
        {
        }

        /// <summary>
        /// References the report-order index of the report channel this report channel is linked to.
        /// </summary>
        public Guid? LinkedChannel { get; set; }

        /// <summary>
        /// Determines which subset of cycles from a given sensor is analyzed.
        /// The region a sensor channel belongs to within a given group.
        /// </summary>
        public GroupSelector RegionSelector { get; set; }

        /// <inheritdoc/>
        internal override AnalyticsChannel ConvertToLatestModelVersion()
        {
            // LinkedChannel stays a nullable Guid, so a channel that links to no other channel
            // keeps null after conversion.
            return new AnalyticsChannel(LinkedChannel, RegionSelector);
        }
    }
}
