/*
 * Builds analytics page view models, pairing a per-call title and trial with the template
 * generator factory and reporting service held across calls.
 */
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service;
using Plot_and_Store.ViewModel.Analytics;

namespace Plot_and_Store.Utility.Factories.Analytics
{
    /// <summary>
    /// PageViewModelFactory takes shared service layer singletons (TemplateGeneratorFactory,
    /// IReportingService) and constructs PageViewModel instances from them.
    /// </summary>
    public class PageViewModelFactory
    {
        private readonly TemplateGeneratorFactory _templateGeneratorFactory;
        private readonly IReportingService _reportingService;

        public PageViewModelFactory(TemplateGeneratorFactory templateGeneratorFactory,
            IReportingService reportingService)
        {
            _templateGeneratorFactory = templateGeneratorFactory;
            _reportingService = reportingService;
        }

        public PageViewModel Create(string title, AnalyticsTrialViewModel trial)
        {
            // The logger comes from the static Logging.Logger.Factory rather than from a
            // constructor argument, and each created page gets its own logger typed for
            // PageViewModel.
            return new PageViewModel(Logging.Logger.Factory.CreateLogger<PageViewModel>(), title, trial,
                _templateGeneratorFactory, _reportingService);
        }
    }
}
