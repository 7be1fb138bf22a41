using System;
using IxdaVik.MVVM.Overlay;
using IxdaVik.MVVM.Overlay.ProgressBar;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using Evrelix.Plotter.Properties;

namespace Evrelix.Plotter.ViewModel.Data
{
    public class DataLoadingProgressBarViewModel : ProgressBarOverlayViewModel
    {
        #region Backing Fields
        /// <summary>
        /// This is set only while StartProgressTask runs. It is null before and after, which makes
        /// ReportProgress a no-op then.
        /// </summary>
        private IProgress<ProgressReport>? _reportProgress;

        /// <summary>
        /// LoadingFinished may write this from another thread while the background loop polls it,
        /// hence the lock.
        /// </summary>
        private bool _isTaskComplete;
        private readonly object _isTaskCompleteLock = new();
        #endregion

        public DataLoadingProgressBarViewModel(ILogger<DataLoadingProgressBarViewModel> logger) : base(logger, null)
        {
            OverlayName = Resources.DataLoading;
        }

        /// <summary>
        /// Used by external class to allow clients to report status to our task via our
        /// _reportProgress field.
        /// The stepsCompleted should not exceed the totalSteps. This method will
        /// ignore the reported progress if the internal task is already complete.
        /// </summary>
        public void ReportProgress(int stepsCompleted, int totalSteps)
        {
            // reporting when _reportProgress is null means the task is probably already complete.
            _reportProgress?.Report(new ProgressReport(TimeSpan.Zero, TimeSpan.Zero, stepsCompleted, totalSteps));
        }

        /// <summary>
        /// Used by external clients (i.e. anyone wanting to put up this overlay) to signal that
        /// our progress bar is done. Upon calling this method, we will exit our infinite loop
        /// and finally exit the task
        /// </summary>
        public void LoadingFinished()
        {
            lock (_isTaskCompleteLock)
            {
                // The flag is never cleared in this class. A later StartProgressTask on the same
                // instance returns after its first check.
                _isTaskComplete = true;
            }
        }

        /// <summary>
        /// Runs until LoadingFinished is called or cancellation is requested. While running, progress reported through
        /// ReportProgress is forwarded to reportProgress.
        /// </summary>
        /// <param name="reportProgress">
        /// Is provided to us from our parent. When we have updates to report, we call it,
        /// which will in turn update our parents observable properties.
        /// </param>
        /// <param name="cancellationToken">
        /// this is from our parent
        /// </param>
        protected override async Task StartProgressTask(IProgress<ProgressReport> reportProgress, CancellationToken cancellationToken)
        {
            // This must be set before the wait starts, so reports arriving during loading reach
            // the parent.
            _reportProgress = reportProgress;

            // a loop that repeatedly checks if the task is complete or cancelled
            await Task.Run(async () =>
            {
                while (!IsLoadingFinished() && !cancellationToken.IsCancellationRequested)
                {
                    // Polling every 250 ms means the overlay can stay up to about a quarter second
                    // after LoadingFinished is called.
                    await Task.Delay(250);
                }
            });

            // once the task is complete, we exit the above loop and
            // drop the progress reporter so further reports are ignored
            _reportProgress = null;
        }

        /// <summary>
        /// No error overlay follows a failed load: the bar closes. The base class logs the exception.
        /// </summary>
        protected override IOverlayContent GetErrorOverlay(Exception ex)
        {
            return null;
        }

        private bool IsLoadingFinished()
        {
            lock (_isTaskCompleteLock)
            {
                return _isTaskComplete;
            }
        }
    }
}
