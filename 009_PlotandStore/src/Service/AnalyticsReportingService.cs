/*
 * Shows reporting-service messages as a popup in the shared overlay, built from the given state,
 * title and description, with an OK label taken from resources.
 */
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.ViewModel.Overlay;

namespace Plot_and_Store.Service
{
    internal class AnalyticsReportingService : IReportingService
    {
        private OverlayViewModel _overlay;

        public AnalyticsReportingService(OverlayViewModel overlay)
        {
            _overlay = overlay;
        }

        public void DisplayMessage(MessageState state, string title, string description)
        {
            _overlay.Show(new PopupMessageOverlayViewModel(state, title, description,
                                    Plot_and_Store.Properties.Resources.OkAnalytics));
        }
    }
}
