/*
 * Drives a Centro firmware update through the RF manager and turns its device events into
 * progress-bar updates. InitiateStatusTracker must run first: it creates the nested tracker,
 * starts it and hands it to the base service, and without it every progress step below is skipped
 * by the null checks. During PerformFirmwareUpdate, device-count events set the tracker's device
 * total and device-updated events count finished devices. The tracker's Update turns its own tick
 * count into a fraction for the ETA calculator.
 */
using SolmeLix.Contracts;
using SolmeLix.DataSources.FirmwareVersions.CentroFirmwareVersions;
using IxdaVik.MVVM.Overlay.ProgressBar;
using Microsoft.Extensions.Logging;
using System.Threading;

namespace Plot_and_Store.Service.FirmwareUpdate
{
    class CentroFirmwareUpdateService : FirmwareUpdateService
    {
        private readonly ILogger<CentroFirmwareUpdateService> _logger;
        private readonly ITrignoRfManager _trignoRfManager;

        public CentroFirmwareUpdateService(ILogger<CentroFirmwareUpdateService> logger, ITrignoRfManager trignoRfManager)
        {
            _logger = logger;
            _trignoRfManager = trignoRfManager;
        }

        private CentroFirmwareUpdateStatusTracker? _statusTracker;
        public override void InitiateStatusTracker(IProgress<ProgressReport> progressReporter)
        {
            _statusTracker = new CentroFirmwareUpdateStatusTracker(progressReporter);
            _statusTracker.BeginProcessing();
            ProgressBarStatusTracker = _statusTracker;
        }
        
        public async Task PerformFirmwareUpdate(ITrignoRfManager rfManager, CentroFirmwareVersionSet firmwareVersionSet, CancellationToken cancellationToken)
        {
            // The handlers are attached only while the update call runs and are detached once it
            // returns.
            _trignoRfManager.CentroFirmwareUpdateDeviceUpdated += OnDeviceUpdated;
            _trignoRfManager.CentroFirmwareUpdateDeviceCount += OnDeviceCountUpdated;

            const int TransactionId = 0;
            if (await rfManager.CentroFirmwareUpdate(TransactionId, firmwareVersionSet, cancellationToken) == 0) // 0 updates means the firmware was successfully applied
            {
                // Only a zero result forces the bar to full; any other result goes straight to
                // FinishProcessing without that final update.
                _statusTracker?.Update(true);
            }

            _statusTracker?.FinishProcessing();

            _trignoRfManager.CentroFirmwareUpdateDeviceUpdated -= OnDeviceUpdated;
            _trignoRfManager.CentroFirmwareUpdateDeviceCount -= OnDeviceCountUpdated;
        }

        private void OnDeviceUpdated(object? sender, EventArgs e)
        {
            if (_statusTracker is not null)
            {
                _statusTracker.NumDevicesUpdated++;
            }
        }

        private void OnDeviceCountUpdated(object? sender, int numDevices)
        {
            if (_statusTracker is not null)
            {
                _statusTracker.NumDevicesToUpdate = numDevices;
            }
        }

        public class CentroFirmwareUpdateStatusTracker : FirmwareUpdateStatusTracker
        {
            /// <summary>
            /// Each device is given 300 ticks, so two devices make AmountTotal 600.
            /// </summary>
            private readonly int TicksPerDevice = 300;

            public int NumDevicesToUpdate { get; set; }
            public int NumDevicesUpdated { get; set; }

            private int _tickCount = 0;

            public CentroFirmwareUpdateStatusTracker(IProgress<ProgressReport> progressReporter) : base(progressReporter)
            {
            }

            public override void Update(bool finished = false)
            {
                ++_tickCount;
                // Ticks are clamped by the total left from the previous call and scaled by 0.99.
                // Tick 100 of 600 gives 99, so only a finished update reaches the total.
                AmountComplete = (int)(Math.Min(_tickCount, AmountTotal) * 0.99);
                // The total follows NumDevicesToUpdate, which the device-count event can change
                // while the update runs.
                AmountTotal = NumDevicesToUpdate * TicksPerDevice;

                // A total of 0, before any device count has arrived, reports 0 instead of dividing
                // by zero.
                var percentComplete = AmountTotal == 0 ? 0.0 : ((AmountComplete * 1.0) / AmountTotal);

                if (finished)
                {
                    AmountComplete = AmountTotal;
                    _etaCalculator.Update(1);
                }
                else
                {
                    _etaCalculator.Update(percentComplete);
                }

                TryReportProgress();

            }
        }
    }
}
