/*
 * Updates firmware through an RF manager to a single version while the progress overlay tracks it.
 * The global in-progress flag brackets the update. Unknown errors are wrapped as
 * FirmwareUpdateFailedException, so the base popup suggests a retry, and a successful update leads
 * to a confirmation popup naming the version.
 */
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service;
using Plot_and_Store.Service.FirmwareUpdate;
using SolmeLix.Contracts;
using SolmeLix.DataSources.FirmwareVersions.LiteFirmwareVersions;
using SolmeLix.Exceptions;
using Plot_and_Store.Properties;
using IxdaVik.MVVM.Overlay;
using IxdaVik.MVVM.Overlay.ProgressBar;

namespace Plot_and_Store.ViewModel.Overlay.FirmwareUpdate;

internal class LiteFirmwareUpdateProgressBarOverlayViewModel : FirmwareUpdateProgressBarOverlayViewModel
{
    private readonly LiteFirmwareUpdateService _service;
    private readonly ITrignoRfManager _rfManager;
    private readonly LiteFirmwareVersion _firmwareVersion;

    public LiteFirmwareUpdateProgressBarOverlayViewModel(
        ILogger<FirmwareUpdateProgressBarOverlayViewModel> logger,
        LiteFirmwareUpdateService service,
        ITrignoRfManager trignoRfManager,
        LiteFirmwareVersion firmwareVersion)
        : base(logger, service)
    {
        _service = service;
        _rfManager = trignoRfManager;
        _firmwareVersion = firmwareVersion;
    }

    protected override async Task StartProgressTask(IProgress<ProgressReport> reportProgress, CancellationToken cancellationToken)
    {
        // Subscribers to FirmwareUpdateInProgress see true here and false in the finally, whatever
        // the outcome.
        UpdateFirmwareUpdateInProgress(true);

        try
        {
            _service.InitiateStatusTracker(reportProgress);
            // No cancellation token is passed to the update, so it runs to its end once started.
            await _service.PerformFirmwareUpdate(_rfManager, _firmwareVersion);
        }
        catch (Exception ex)
        {
            // Known failure types are rethrown as they are. Other exceptions are wrapped with a
            // message naming this update kind.
            if (ex is FirmwareUpdateFailedException || ex is BaseDetectionFailedException)
            {
                throw;
            }

            throw new FirmwareUpdateFailedException("Encountered error while updating Lite firmware.", ex);
        }
        finally
        {
            UpdateFirmwareUpdateInProgress(false);
        }
    }

    protected override IOverlayContent GetNextOverlay()
    {
        // The version object is formatted with string.Format, so its text form appears in the
        // message.
        return new PopupMessageOverlayViewModel(MessageState.Success, Resources.LiteFirmwareUpdateComplete,
            string.Format(Resources.FirmwareUpdatedToVersion0, _firmwareVersion));
    }
}
