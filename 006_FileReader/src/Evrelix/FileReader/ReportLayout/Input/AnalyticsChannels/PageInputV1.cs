using Evrelix.FileReader.ReportLayout.Metrics;
using Evrelix.FileReader.ReportLayout.Models;
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    /// <summary>
    /// Represents a single page within a report.
    /// </summary>
    public class PageInputV1 : VersionedJsonModel<PageInput>
    {
        /// <summary>
        /// The metadata version, NOT the version of the app it was written by.
        /// </summary>
        /// <remarks>
        /// The app version will only differ when the file format/schema itself changes,
        /// as mentioned is source specific to the app that generated the file.
        /// </remarks>
        public PageInputV1()
            : base(1)
        {
        }

        /// <summary>
        /// The name of this page.
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// The groups for this page.
        /// </summary>
        public TemplateInput Template { get; set; }

        /// <summary>
        /// The contents of this page.
        /// </summary>
        public GeneratedReportData PageContent { get; set; }

        /// <inheritdoc/>
        internal override PageInput ConvertToLatestModelVersion()
        {
            // Page content is a full generated report, so reading one page reads its template,
            // layout and metrics as well.
            return new PageInput(
                PageName,
                Template,
                PageContent);
        }
    }
}
