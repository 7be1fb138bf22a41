/*
 * Creates firmware update progress overlays for a Trigno base station, covering both Centro and
 * Lite firmware. Both update services are built once in the constructor and shared by every
 * overlay this instance returns. The Centro service is bound to the RF manager given at
 * construction.
 */
using SolmeLix.Contracts;
using SolmeLix.DataSources.FirmwareVersions.CentroFirmwareVersions;
using IxdaVik.MVVM.Overlay.ProgressBar;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.FirmwareUpdate;
using Plot_and_Store.ViewModel.Overlay.FirmwareUpdate;

namespace Plot_and_Store.Utility.Factories
{
    public class TrignoBaseDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly CentroFirmwareUpdateService _centroFirmwareUpdateService;
        private readonly LiteFirmwareUpdateService _liteFirmwareUpdateService;

        public TrignoBaseDependencyFactory(ILoggerFactory loggerFactory, ITrignoRfManager trignoRfManager)
        {
            _loggerFactory = loggerFactory;
            _centroFirmwareUpdateService = new CentroFirmwareUpdateService(_loggerFactory.CreateLogger<CentroFirmwareUpdateService>(), trignoRfManager);
            _liteFirmwareUpdateService = new LiteFirmwareUpdateService(_loggerFactory.CreateLogger<LiteFirmwareUpdateService>());
        }

        /// <summary>
        /// The overlay gets the rfManager from this call, which can differ from the RF manager the
        /// shared Centro service was built with.
        /// </summary>
        internal ProgressBarOverlayViewModel GetCentroFirmwareUpdateProgressBarOverlay(ITrignoRfManager rfManager, CentroFirmwareVersionSet firmwareVersionSet)
        {
            return new CentroFirmwareUpdateProgressBarOverlayViewModel(_loggerFactory.CreateLogger<CentroFirmwareUpdateProgressBarOverlayViewModel>(), _centroFirmwareUpdateService, rfManager, firmwareVersionSet);
        }
        /// <summary>
        /// The Lite service was built without an RF manager, so the one for this update reaches
        /// only the overlay.
        /// </summary>
        internal ProgressBarOverlayViewModel GetLiteFirmwareUpdateProgressBarOverlay(ITrignoRfManager rfManager, SolmeLix.DataSources.FirmwareVersions.LiteFirmwareVersions.LiteFirmwareVersion firmwareVersion)
        {
            return new LiteFirmwareUpdateProgressBarOverlayViewModel(_loggerFactory.CreateLogger<LiteFirmwareUpdateProgressBarOverlayViewModel>(), _liteFirmwareUpdateService, rfManager, firmwareVersion);
        }


    }
}
