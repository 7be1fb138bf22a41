/*
 * Produces analytics report template generators that all share one AnalyticsPlotService. Amplitude
 * and cyclic reports get their own selector types. Symmetry and co-activation layouts are
 * generated on each call and wrapped in a NoVariantsReport, tagged with the template type and that
 * generator's Version. CreateTemplateGenerator then pairs a trial with any one of these selectors.
 */
using Plot_and_Store.ViewModel.Analytics;
using Plot_and_Store.ViewModel.Analytics.TemplateGenerators;
using Plot_and_Store.Service.Analytics;
namespace Plot_and_Store.Utility.Factories.Analytics
{
    public class TemplateGeneratorFactory
    {
        private readonly AnalyticsPlotService _plotService;

        public TemplateGeneratorFactory(AnalyticsPlotService plotService)
        {
            _plotService = plotService;
        }

        public TemplateGeneratorViewModel CreateTemplateGenerator(AnalyticsTrialViewModel trial, IReportVariantSelector variant)
        {
            return new TemplateGeneratorViewModel(trial, _plotService, variant);
        }

        public IReportVariantSelector CreateAmplitudeTemplateGenerator()
        {
            return new AmplitudeTemplateGenerator(_plotService);
        }

        public IReportVariantSelector CreateCyclicTemplateGenerator()
        {
            return new CyclicalTemplateGenerator(_plotService);
        }

        public IReportVariantSelector CreateSymmetryTemplateGenerator()
        {
            // The layout is generated here, on every call, and the identifier ties it to the
            // Symmetry type and the generator's Version.
            return new NoVariantsReport(
                SymmetryTemplateGenerator.GenerateReportLayout(_plotService),
                new TemplateIdentifier(TemplateType.Symmetry, SymmetryTemplateGenerator.Version));
        }

        public IReportVariantSelector CreateCoActivationTemplateGenerator()
        {
            // This mirrors the symmetry case, generating the co-activation layout on every call
            // and tagging it with its own type and Version.
            return new NoVariantsReport(
                CoActivationTemplateGenerator.GenerateReportLayout(_plotService),
                new TemplateIdentifier(TemplateType.CoActivation, CoActivationTemplateGenerator.Version));
        }
    }
}
