/*
 * Creates progress-bar overlays for updating Trigno link firmware, reusing the one
 * LinkFirmwareUpdateService built in the constructor for every overlay this instance returns.
 */
using SolmeLix.Contracts;
using SolmeLix.DataSources.FirmwareVersions.LinkFirmwareVersions;
using IxdaVik.MVVM.Overlay.ProgressBar;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.FirmwareUpdate;
using Plot_and_Store.ViewModel.Overlay.FirmwareUpdate;

namespace Plot_and_Store.Utility.Factories
{
    public class TrignoLinkDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly LinkFirmwareUpdateService _linkFirmwareUpdateService;

        public TrignoLinkDependencyFactory(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
            _linkFirmwareUpdateService = new LinkFirmwareUpdateService(_loggerFactory.CreateLogger<LinkFirmwareUpdateService>());
        }

        /// <summary>
        /// The link manager and target firmware version come from each call, so one factory can
        /// serve updates for different links.
        /// </summary>
        internal ProgressBarOverlayViewModel GetLinkFwUpdateProgressBarOverlay(ITrignoLinkManager linkManager, LinkFirmwareVersion firmwareVersion)
        {
            return new LinkFirmwareUpdateProgressBarOverlayViewModel(_loggerFactory.CreateLogger<LinkFirmwareUpdateProgressBarOverlayViewModel>(), _linkFirmwareUpdateService, linkManager, firmwareVersion);
        }


    }
}
