using System.Collections.Generic;
using FileReader.Json;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    /// <summary>
    /// Represents the user input for a report.
    /// </summary>
    public class ReportInputV1 : VersionedJsonModel<ReportInput>
    {
        /// <summary>
        /// The metadata version, NOT the version of the app it was written by.
        /// </summary>
        /// <remarks>
        /// The app version will only differ when the file format/schema itself changes,
        /// as mentioned is source specific to the app that generated the file.
        /// </remarks>
        public ReportInputV1()
            : base(1)
        {
        }

        /// <summary>
        /// The pages included in the report.
        /// </summary>
        public List<PageInput> Pages { get; set; }

        /// <summary>
        /// Free text that is passed through unchanged and may be null.
        /// </summary>
        public string Notes { get; set; }

        /// <inheritdoc/>
        internal override ReportInput ConvertToLatestModelVersion()
        {
            // The pages list is handed over as the same reference, with no copy made, and may be
            // null when the JSON has no pages.
            return new ReportInput(Pages, Notes);
        }
    }
}
