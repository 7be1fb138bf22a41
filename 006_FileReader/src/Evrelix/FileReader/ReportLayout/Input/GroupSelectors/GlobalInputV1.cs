using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.GroupSelectors
{
    /// <summary>
    /// Global inputs for a given generated report.
    /// </summary>
    public class GlobalInputV1 : VersionedJsonModel<GlobalInput>
    {
        /// <summary>
        /// The metadata version, NOT the version of the app it was written by.
        /// </summary>
        /// <remarks>
        /// The app version will only differ when the file format/schema itself changes,
        /// as mentioned is source specific to the app that generated the file.
        /// </remarks>
        public GlobalInputV1()
            : base(1)
        {
        }

        /// <summary>
        /// The common event threshold for the report.
        /// </summary>
        public double? Threshold { get; set; }

        /// <summary>
        /// The common event region for the report.
        /// </summary>
        public GroupSelector RegionSelector { get; set; }

        /// <inheritdoc/>
        internal override GlobalInput ConvertToLatestModelVersion()
        {
            // Threshold stays nullable through conversion, so a report with no common threshold
            // keeps null rather than zero.
            return new GlobalInput(Threshold, RegionSelector);
        }
    }
}
