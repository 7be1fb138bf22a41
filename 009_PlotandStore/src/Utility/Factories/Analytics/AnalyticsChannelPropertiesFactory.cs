/*
 * Binds one trial and one set of global template inputs at construction, so callers can build
 * channel properties from a sensor prompt alone.
 */
using Plot_and_Store.ViewModel.Analytics;
using Plot_and_Store.ViewModel.Analytics.TemplateGenerators;

namespace Plot_and_Store.Utility.Factories.Analytics
{
    public class AnalyticsChannelPropertiesFactory
    {
        private readonly AnalyticsTrialViewModel _trial;
        private readonly GlobalTemplateInputsViewModel _globalInputs;

        public AnalyticsChannelPropertiesFactory(AnalyticsTrialViewModel trial, GlobalTemplateInputsViewModel globalInputs)
        {
            _trial = trial;
            _globalInputs = globalInputs;
        }

        public AnalyticsChannelProperties Create(string sensorPrompt)
        {
            // Each call returns a new properties object; only the prompt varies, and every object
            // shares the same trial and inputs instances.
            return new AnalyticsChannelProperties(sensorPrompt, _globalInputs, _trial);
        }
    }
}
