/*
 * Wraps one fixed report layout as a variant selector that offers a single option and hands back
 * that same layout for any requested name.
 */
using Plot_and_Store.ViewModel.Analytics.Display;
using System.Collections.Generic;
using System.Linq;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators
{
    public class NoVariantsReport : IReportVariantSelector
    {
        private static IReadOnlyList<string> DEFAULT_OPTIONS = new List<string>() { "Default" };

        private ReportLayoutGridViewModel _report;

        public NoVariantsReport(ReportLayoutGridViewModel report, TemplateIdentifier type)
        {
            _report = report;
            Identifier = type;
        }

        public int MaxChannelCount => _report.Channels.Count();

        public IReadOnlyList<string> Options => DEFAULT_OPTIONS;

        public TemplateIdentifier Identifier { get; }

        /// <summary>
        /// The name is not checked, so any name, including an unknown one, still returns the
        /// wrapped layout.
        /// </summary>
        public ReportLayoutGridViewModel GetVariant(string variantName)
        {
            return _report;
        }
    }
}
