/*
 * Shared base for firmware update progress overlays. It sets the overlay title, hides the stop
 * button, builds the error popup and broadcasts whether an update is running through a static
 * event. Subclasses call UpdateFirmwareUpdateInProgress around their update work.
 */
using System.Runtime.Versioning;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.FirmwareUpdate;
using SolmeLix.Exceptions;
using IxdaVik.MVVM.Overlay;
using IxdaVik.MVVM.Overlay.ProgressBar;

namespace Plot_and_Store.ViewModel.Overlay.FirmwareUpdate;

internal abstract class FirmwareUpdateProgressBarOverlayViewModel : ProgressBarOverlayViewModel
{
    private readonly ILogger<FirmwareUpdateProgressBarOverlayViewModel> _logger;
    /// <summary>
    /// Static, so one subscription hears the in-progress flag from every firmware update overlay
    /// instance.
    /// </summary>
    public static event EventHandler<bool>? FirmwareUpdateInProgress;

    public FirmwareUpdateProgressBarOverlayViewModel(ILogger<FirmwareUpdateProgressBarOverlayViewModel> logger, FirmwareUpdateService service) : base(logger, service)
    {
        OverlayName = Resources.UpdatingFirmware;
        _logger = logger;
    }

    public override bool ShowStopButton => false;

    protected override IOverlayContent GetErrorOverlay(Exception ex)
    {
        // An empty exception message falls back to a generic text. A FirmwareUpdateFailedException
        // with "Timeout." produces "Timeout. " followed by the try-again text. Any other exception
        // type gets the restart remedy instead.
        string exMessage = string.IsNullOrEmpty(ex.Message) ? Resources.EncounteredErrorWhileUpdatingFirmware : ex.Message;
        string remedy = Resources.PleaseTryAgain;

        if (ex is not FirmwareUpdateFailedException)
        {
            remedy = Resources.PleaseRestartDiscoverApplication;
        }

        return new PopupMessageOverlayViewModel(MessageState.Error,
            Resources.FirmwareUpdateError, $"{exMessage} {remedy}");
    }

    protected void UpdateFirmwareUpdateInProgress(bool updateInProgress)
    {
        FirmwareUpdateInProgress?.Invoke(this, updateInProgress);
    }
}
