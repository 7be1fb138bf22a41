/*
 * Runs a Link firmware update through the link manager and shows it on a fixed 50-tick progress
 * bar. The constructor sets the shared tick count, InitiateStatusTracker builds a tracker sized to
 * it, and the inherited Update advances that tracker. PerformFirmwareUpdate only marks the tracker
 * finished.
 */
using SolmeLix.Contracts;
using SolmeLix.DataSources.FirmwareVersions.LinkFirmwareVersions;
using IxdaVik.MVVM.Overlay.ProgressBar;
using Microsoft.Extensions.Logging;

namespace Plot_and_Store.Service.FirmwareUpdate
{
    class LinkFirmwareUpdateService : FirmwareUpdateService
    {
        private readonly ILogger<LinkFirmwareUpdateService> _logger;
        public LinkFirmwareUpdateService(ILogger<LinkFirmwareUpdateService> logger)
        {
            _logger = logger;
            // MaxNumTicks is static on the base service, so this value holds for every firmware
            // update service, not just this instance.
            MaxNumTicks = 50;
        }

        private LinkFirmwareUpdateStatusTracker? _statusTracker;
        public override void InitiateStatusTracker(IProgress<ProgressReport> progressReporter)
        {
            _statusTracker = new LinkFirmwareUpdateStatusTracker(progressReporter)
            {
                AmountTotal = MaxNumTicks
            };
            _statusTracker.BeginProcessing();
            ProgressBarStatusTracker = _statusTracker;
        }

        public async Task PerformFirmwareUpdate(ITrignoLinkManager linkManager, LinkFirmwareVersion firmwareVersion)
        {
            const int TransactionId = 0;
            // A false result leaves the bar unfinished, held below full by the inherited Update.
            if(await linkManager.LinkFirmwareUpdate(TransactionId, firmwareVersion))
            {
                _statusTracker?.Update(true);
            }
        }
        public class LinkFirmwareUpdateStatusTracker : FirmwareUpdateStatusTracker
        {
            public LinkFirmwareUpdateStatusTracker(IProgress<ProgressReport> progressReporter) : base(progressReporter)
            {
            }

        }
    }
}
