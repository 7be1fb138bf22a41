using Plot_and_Store.ViewModel.Analytics.Display;
using System.Collections.Generic;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators
{
    /// <summary>
    /// A generic template that provides a secondary list for options
    /// (ie - options in the secondary combo box, given the option chosen in the primary)
    /// </summary>
    public interface IReportVariantSelector
    {
        /// <summary>
        /// The most channels a report from this template can take.
        /// </summary>
        int MaxChannelCount { get; }

        TemplateIdentifier Identifier { get; }

        IReadOnlyList<string> Options { get; }

        /// <summary>
        /// variantName is expected to be one of Options.
        /// </summary>
        ReportLayoutGridViewModel GetVariant(string variantName);
    }
}
