/*
 * Runs a firmware update through an RF manager with a version set and shows its progress. The
 * in-progress flag is raised before the update and cleared in finally. Unknown failures are
 * wrapped so the base error popup offers a retry. The running update task is stored so that
 * CanCloseViewAsync can ask the user, cancel the update, force the tracker to finish and wait for
 * the task before allowing the app to close.
 */
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service;
using Plot_and_Store.Service.FirmwareUpdate;
using SolmeLix.Contracts;
using SolmeLix.DataSources.FirmwareVersions.CentroFirmwareVersions;
using SolmeLix.Exceptions;
using IxdaVik.Resources;
using Plot_and_Store.Properties;
using IxdaVik.MVVM.Overlay;
using IxdaVik.MVVM.Overlay.ProgressBar;

namespace Plot_and_Store.ViewModel.Overlay.FirmwareUpdate;

internal class CentroFirmwareUpdateProgressBarOverlayViewModel : FirmwareUpdateProgressBarOverlayViewModel
{
    private readonly CentroFirmwareUpdateService _service;
    private readonly ITrignoRfManager _rfManager;
    private readonly CentroFirmwareVersionSet _firmwareVersionSet;
    /// <summary>
    /// Stays null until StartProgressTask runs and is awaited when closing is confirmed.
    /// </summary>
    private Task _progressTask;

    public CentroFirmwareUpdateProgressBarOverlayViewModel(
        ILogger<FirmwareUpdateProgressBarOverlayViewModel> logger,
        CentroFirmwareUpdateService service,
        ITrignoRfManager trignoRfManager,
        CentroFirmwareVersionSet firmwareVersionSet)
        : base(logger, service)
    {
        _service = service;
        _rfManager = trignoRfManager;
        _firmwareVersionSet = firmwareVersionSet;
    }

    protected override async Task StartProgressTask(IProgress<ProgressReport> reportProgress, CancellationToken cancellationToken)
    {
        UpdateFirmwareUpdateInProgress(true);

        try
        {
            _service.InitiateStatusTracker(reportProgress);
            // Of the three firmware update overlays, only this one passes the cancellation token
            // to the service.
            _progressTask = _service.PerformFirmwareUpdate(_rfManager, _firmwareVersionSet, cancellationToken);
            await _progressTask;
        }
        catch (Exception ex)
        {
            // These two types pass through unchanged. Anything else becomes a
            // FirmwareUpdateFailedException, which the base GetErrorOverlay pairs with the "try
            // again" remedy instead of the restart remedy.
            if (ex is FirmwareUpdateFailedException || ex is BaseDetectionFailedException)
            {
                throw;
            }

            throw new FirmwareUpdateFailedException("Encountered error while updating Centro firmware.", ex);
        }
        finally
        {
            UpdateFirmwareUpdateInProgress(false);
        }
    }

    protected override IOverlayContent GetNextOverlay()
    {
        return new PopupMessageOverlayViewModel(MessageState.Success, Resources.CentroFirmwareUpdateComplete,
            string.Format(Resources.FirmwareUpdatedToVersion0, _firmwareVersionSet));
    }

    /// <summary>
    /// Runs on the UI dispatcher because it shows a message box and sets bound properties. The
    /// message includes the current PercentComplete.
    /// </summary>
    public override Task<bool> CanCloseViewAsync()
    {
        return System.Windows.Application.Current.Dispatcher.Invoke(async () =>
        {
            // prompt user
            ContinueClosing = CustomMessageBox.Show(Resources.FirmwareUpdateInProgress,
                $"{string.Format(Resources.YourFirmwareUpdateIsStillInProgress0CompleteClosingTheAppNowMayCauseIssues, PercentComplete)}\n" +
                $"{Resources.IfYouContinueClosingTheProgramMayTakeAFewMinutesToSafelyClose}" +
                Resources.WouldYouLikeToCloseAnyway,
                System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes;

            // Only a Yes answer cancels the update and waits for it to finish.
            if (ContinueClosing)
            {
                // cancel the overall update process
                _cancellationTokenSource.Cancel();

                // update the overlay to indicate that updates are being finalized
                OverlayName = Resources.FinalizingBeforeClosing;
                ProgressBarMessage = Resources.AFinalStepIsNeededBeforeSafelyClosingThisWillTakeAFewMinutesTheProgramWillCloseAutomaticallyOnceItSReady;

                // make sure you finalize the progress so that the overall progress will complete when the current update method call returns
                if (_service.ProgressBarStatusTracker is CentroFirmwareUpdateService.CentroFirmwareUpdateStatusTracker statusTracker)
                {
                    // The tracker is told that the device now updating is the last one. With 2
                    // devices already updated, NumDevicesToUpdate becomes 3, so the total can
                    // reach completion when the current call returns.
                    statusTracker.NumDevicesToUpdate = statusTracker.NumDevicesUpdated + 1;
                }

                // we need to wait for the update task to complete before we close the view
                if (_progressTask is not null)
                    await _progressTask;

                // update the progress bar to close the overlay
                _service.ProgressBarStatusTracker.Update(true);
                // PostTaskDelay then keeps this message visible before the view closes.
                ProgressBarMessage = Resources.ClosingNow;

                // now close the view
                await Task.Delay(PostTaskDelay);

                return true;
            }

            // Declining clears the message, leaves the update running and keeps the view open.
            ProgressBarMessage = string.Empty;
            return false;
        });
    }
}
