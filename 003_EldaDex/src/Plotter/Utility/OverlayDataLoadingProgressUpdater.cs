/*
 * Shows a progress bar in an overlay while data loads. LoadingStarted creates a fresh bar and
 * shows it, ReportProgress forwards step counts to it, and LoadingFinished hides the overlay and
 * drops the bar. ReportProgress therefore needs LoadingStarted first, because the bar is null
 * before that and again after finishing.
 */
using Evrelix.Plotter.Utility.Data;
using Evrelix.Plotter.ViewModel.Data;
using EldaDex.Utility;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;

namespace EldaDex.Plotter.Utility
{
    internal class OverlayDataLoadingProgressUpdater : IDataLoadingProgressUpdater
    {
        private readonly OverlayViewModel _overlay;

        private DataLoadingProgressBarViewModel _progressBar;

        public OverlayDataLoadingProgressUpdater(OverlayViewModel overlay)
        {
            _overlay = overlay;
        }

        public void LoadingStarted()
        {
            var logger = DebugLog.LoggerFactory.CreateLogger<DataLoadingProgressBarViewModel>();
            _progressBar = new DataLoadingProgressBarViewModel(logger);
            _overlay.Show(_progressBar);
        }

        public void ReportProgress(int stepsCompleted, int totalSteps)
        {
            _progressBar.ReportProgress(stepsCompleted, totalSteps);
        }

        public void LoadingFinished()
        {
            _overlay.Hide();
            // The null check lets LoadingFinished run even if loading never started.
            _progressBar?.LoadingFinished();
            _progressBar = null;
        }
    }
}
