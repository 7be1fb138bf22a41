using Evrelix.FileReader.ReportLayout.Input.TimeFilters;
using Evrelix.FileReader.ReportLayout.Enums;
using FileReader.Json;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    /// <summary>
    /// Version 1 storage shape of the template input, read by the template input converter and then
    /// turned into the live model.
    /// </summary>
    public class TemplateInputV1 : VersionedJsonModel<TemplateInput>
    {
        /// <summary>
        /// Passes 1 to the base class, which must match the case in the template input converter.
        /// </summary>
        public TemplateInputV1()
            : base(1)
        {
        }

        /// <summary>
        /// The type of the report during generation.
        /// </summary>
        public TemplateType TemplateIdentifier { get; set; }

        /// <summary>
        /// The version of the template.
        /// </summary>
        public int TemplateVersion { get; set; }

        /// <summary>
        /// The variant of the template.
        /// </summary>
        public string TemplateVariant { get; set; }

        /// <summary>
        /// User provided channel info for channels in the generated report. Stored in report channel order.
        /// </summary>
        public IReadOnlyList<AnalyticsChannel> Channels { get; set; }

        /// <summary>
        /// The global parameters for the generated report.
        /// </summary>
        public GlobalInput GlobalInput { get; set; }

        /// <summary>
        /// Determines the primary time window that data should be filtered to when calculating metrics.
        /// </summary>
        public ITimeFilter TimeFilter { get; set; }

        /// <inheritdoc/>
        internal override TemplateInput ConvertToLatestModelVersion()
        {
            // Throws ArgumentNullException when the JSON has no global input, because the
            // constructor requires one, so that field is mandatory in stored files.
            return new TemplateInput(
                TemplateIdentifier,
                TemplateVersion,
                TemplateVariant,
                Channels,
                GlobalInput,
                TimeFilter);
        }
    }
}
