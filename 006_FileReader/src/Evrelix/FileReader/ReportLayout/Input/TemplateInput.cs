using Evrelix.FileReader.ReportLayout.Enums;
using System.Collections.Generic;
using System;
using System.Linq;
using Evrelix.FileReader.ReportLayout.Input.TimeFilters;

namespace Evrelix.FileReader.ReportLayout.Input
{
    /// <summary>
    /// Represents user input parameters for a generated report.
    /// </summary>
    public class TemplateInput
    {
        /// <summary>
        /// Fixed at 1 for every instance and left out of Equals and GetHashCode, so two inputs that
        /// differ only here still compare equal.
        /// </summary>
        public int Version { get; } = 1;

        /// <summary>
        /// Constructs a new <see cref="TemplateInput"/>.
        /// </summary>
        public TemplateInput(TemplateType templateIdentifier, int templateVersion, string templateVariant, IReadOnlyList<AnalyticsChannel> channels, GlobalInput globalInput, ITimeFilter timeFilter)
        {
            // Only the global input is null-checked, so channels and time filter may arrive null
            // and will then throw later in Equals or GetHashCode.
            ArgumentNullException.ThrowIfNull(globalInput);

            TemplateIdentifier = templateIdentifier;
            TemplateVersion = templateVersion;
            TemplateVariant = templateVariant;
            GlobalInput = globalInput;
            Channels = channels;
            TimeFilter = timeFilter;
        }

        /// <summary>
        /// The type of the report during generation.
        /// </summary>
        public TemplateType TemplateIdentifier { get; }

        /// <summary>
        /// The version of the template.
        /// </summary>
        public int TemplateVersion { get; }

        /// <summary>
        /// The variant of the template.
        /// </summary>
        public string TemplateVariant { get; }

        /// <summary>
        /// User provided channel info for channels in the generated report. Stored in report channel order.
        /// </summary>
        public IReadOnlyList<AnalyticsChannel> Channels { get; }

        /// <summary>
        /// The global parameters for the generated report.
        /// </summary>
        public GlobalInput GlobalInput { get; }

        /// <summary>
        /// Determines the primary time window that data should be filtered to when calculating metrics.
        /// </summary>
        public ITimeFilter TimeFilter { get; }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // GlobalInput is not compared, so inputs that differ only in threshold or region
            // selector are equal; channel order matters because SequenceEqual compares element by
            // element.
            return obj is TemplateInput input
                && TemplateIdentifier == input.TemplateIdentifier
                && TemplateVersion == input.TemplateVersion
                && TemplateVariant == input.TemplateVariant
                && Channels.SequenceEqual(input.Channels)
                && TimeFilter.Equals(input.TimeFilter);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Keeps to the same fields as Equals, leaving out GlobalInput and Version, so equal
            // inputs always hash alike.
            var hashCode = new HashCode();
            hashCode.Add(TemplateIdentifier);
            hashCode.Add(TemplateVersion);
            hashCode.Add(TemplateVariant);
            // Channels are added one at a time in list order, so the same channels in a different
            // order give a different hash, which matches SequenceEqual.
            foreach (var channel in Channels)
            {
                hashCode.Add(channel);
            }
            hashCode.Add(TimeFilter);
            return hashCode.ToHashCode();
        }
    }
}
