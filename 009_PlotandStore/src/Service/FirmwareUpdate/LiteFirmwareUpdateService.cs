/*
 * Runs a Lite firmware update through the RF manager and drives a progress tracker for it.
 * InitiateStatusTracker creates the tracker with a total of MaxNumTicks. PerformFirmwareUpdate
 * first tries the update without the dongle. If entering DFU mode fails, it asks the user on the
 * UI thread whether to retry with the dongle. A successful update advances the tracker.
 */
using SolmeLix.Contracts;
using SolmeLix.DataSources.FirmwareVersions.LiteFirmwareVersions;
using SolmeLix.Exceptions;
using IxdaVik.MVVM.Overlay.ProgressBar;
using IxdaVik.Resources;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using System;
using System.Windows;
using IxdaVik.Enums;

namespace Plot_and_Store.Service.FirmwareUpdate
{
    /// <summary>
    /// Service for performing Firmware update
    /// </summary>
    internal class LiteFirmwareUpdateService : FirmwareUpdateService
    {
        /// <summary>
        /// Logger for the <see cref="LiteFirmwareUpdateService"/>.
        /// </summary>
        private readonly ILogger<LiteFirmwareUpdateService> _logger;
        /// <summary>
        /// Null until InitiateStatusTracker runs.
        /// </summary>
        private LiteFirmwareUpdateStatusTracker _statusTracker;
        public LiteFirmwareUpdateService(ILogger<LiteFirmwareUpdateService> logger)
        {
            _logger = logger;
            // Also becomes the tracker's AmountTotal, so progress is measured against 25 ticks.
            MaxNumTicks = 25;
        }

        /// <inheritdoc/>
        public override void InitiateStatusTracker(IProgress<ProgressReport> progressReporter)
        {
            _statusTracker = new LiteFirmwareUpdateStatusTracker(progressReporter) { AmountTotal = MaxNumTicks};
            _statusTracker.BeginProcessing();
            ProgressBarStatusTracker = _statusTracker;
        }

        /// <summary>
        /// Perform firmware update process.
        /// </summary>
        public async System.Threading.Tasks.Task PerformFirmwareUpdate(ITrignoRfManager rfManager, 
                                                                       LiteFirmwareVersion firmwareVersion)
        {
            // The update always targets base index 0.
            int baseIndex = 0;
            bool updated = false;

            try
            {
                // The last argument selects the dongle path; this first attempt runs without it.
                updated = await rfManager.LiteFirmwareUpdate(baseIndex, firmwareVersion, false);
            }
            catch (NoDFUModeException e)
            {
                _logger.LogError(e, "Failed to enter DFU mode without dongle");
                // The message box has to run on the UI thread. Only Yes retries with the dongle; No
                // rethrows, so the update is reported as failed instead of attempted.
                if (Application.Current.Dispatcher.Invoke(() =>
                {
                    return CustomMessageBox.Show(Resources.EnterFirmwareUpdateMode, Resources.PromptDongleForLiteDfuMode, MessageBoxButton.YesNo);
                }) != MessageBoxResult.Yes)
                {
                    throw;
                }

                // Any exception from this retry propagates to the caller.
                updated = await rfManager.LiteFirmwareUpdate(baseIndex, firmwareVersion, true);
            }

            if (updated)
            {
                // Skipped when no tracker was initiated; a false result reports no progress.
                _statusTracker?.Update(true);
            }
        }

        /// <summary>
        /// Adds no members to FirmwareUpdateStatusTracker and only forwards the reporter to its
        /// constructor.
        /// </summary>
        public class LiteFirmwareUpdateStatusTracker : FirmwareUpdateStatusTracker
        {
            public LiteFirmwareUpdateStatusTracker(IProgress<ProgressReport> progressReporter) : base(progressReporter)
            {
            }
        }
    }
}
