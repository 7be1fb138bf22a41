/*
 * Presents one link device's sensor list together with its scan configuration, building on
 * SensorCollection. Each instance owns its own ANT and BLE selectors, picks the one that matches
 * the given ScanMode, and loads the device's current scan types from the service into both.
 * CanScan mirrors the selected selector's CanScan through a handler that is moved whenever the
 * selection changes. The application state drives the scanning overlay and allows sensor selection
 * changes only while idle. The column count follows the measured list width.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IxdaVik.Extensions;
using Microsoft.Extensions.Logging;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoLink;
using TrignoControlUtility_API.Service.TrignoLink;
using TrignoControlUtility_API.Utility.Enums;
using TrignoControlUtility_API.Utility.TrignoLink;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;
using TrignoControlUtility_API.ViewModel.TrignoLink.Scanning;

namespace TrignoControlUtility_API.ViewModel.TrignoLink
{
    internal class TrignoLinkDeviceViewModel : SensorCollection
    {
        /// <summary>
        /// List widths above this value switch the layout to two columns.
        /// </summary>
        private const int MAX_COLUMN_WIDTH = 1000;
        private readonly IApplicationStateModel _appState;
        private ILinkSensorTypeSelector _selectedScanMode;
        /// <summary>
        /// Starts at -1, so the list shows one column until a width is set.
        /// </summary>
        private double _listWidth = -1;

        public ILinkSensorTypeSelector[] ScanModes { get; } = new ILinkSensorTypeSelector[]
        {
            new ANTSensorTypeSelectorViewModel(),
            new BLESensorTypeSelectorViewModel()
        };

        public TrignoLinkDeviceViewModel(ILogger logger, 
                                         IApplicationStateModel appState, 
                                         int deviceIndex,
                                         int maxBandwidth,
                                         ScanMode scanMode, 
                                         ITrignoLinkService service) :
            base(logger, maxBandwidth)
        {
            _appState = appState;
            DeviceIndex = deviceIndex;

            // Any ScanMode other than ANT or BLE throws here, before a selector is chosen or
            // loaded.
            var selectedScanModeType = scanMode switch
            {
                ScanMode.ANT => typeof(ANTSensorTypeSelectorViewModel),
                ScanMode.BLE => typeof(BLESensorTypeSelectorViewModel),
                _ => throw new InvalidOperationException($"Unknown {nameof(ScanMode)}: {scanMode}")
            };
            // Single relies on ScanModes holding exactly one selector of each type; a duplicate or
            // missing type throws.
            SelectedScanMode = ScanModes
                .Single(s => s.GetType() == selectedScanModeType);

            // Both selectors are loaded, not just the selected one, so switching mode shows the
            // device's stored types.
            foreach(var mode in ScanModes)
                mode.LoadInitialScanDeviceTypes(deviceIndex, service);

            PropertyChangedEventManager.AddHandler(_appState, OnAppStateChanged, nameof(IApplicationStateModel.State));
        }

        public int DeviceIndex { get; }
        public bool CanScan => SelectedScanMode.CanScan;

        public ILinkSensorTypeSelector SelectedScanMode 
        { 
            get => _selectedScanMode; 
            set 
            {
                var oldValue = _selectedScanMode;
                if (SetProperty(ref _selectedScanMode, value))
                {
                    // Attaching to the new selector and detaching from the old one keeps a single
                    // CanScan source. CanScan is then re-raised because its value may differ
                    // between the two selectors.
                    PropertyChangedEventManager.AddHandler(_selectedScanMode, OnSelectedScanModeCanScanPropertyChanged, nameof(ILinkSensorTypeSelector.CanScan));
                    PropertyChangedEventManager.RemoveHandler(oldValue, OnSelectedScanModeCanScanPropertyChanged, nameof(ILinkSensorTypeSelector.CanScan));

                    RaisePropertyChanged(nameof(CanScan));
                }
            }
        }

        public bool IsOverlayVisible => _appState.State == ApplicationState.SCANNING;
        public string OverlayText => _appState.State == ApplicationState.SCANNING ? Properties.Resources.Scanning : "";

        public double ListWidth
        {
            get => _listWidth;
            set
            {
                if (SetProperty(ref _listWidth, value))
                    RaisePropertyChanged(nameof(NumberOfColumns));
            }
        }

        /// <summary>
        /// For example, a width of 1200 gives 2 columns, and a width of exactly 1000 gives 1.
        /// </summary>
        public int NumberOfColumns => ListWidth > MAX_COLUMN_WIDTH ? 2 : 1;

        private bool IsValidStateToUpdateSensorSelection => _appState.State is ApplicationState.IDLE;

        /// <summary>
        /// Both overrides add the idle check to the base rules. This locks sensor selection during
        /// scanning and in any other non-idle state.
        /// </summary>
        protected override bool CanChangeSensorSelectionState(ILinkSensorModel sensor) => base.CanChangeSensorSelectionState(sensor) && IsValidStateToUpdateSensorSelection;

        protected override bool CanChangeAllSelected(object arg) => base.CanChangeAllSelected(arg) && IsValidStateToUpdateSensorSelection;

        private void OnAppStateChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Command availability and the overlay both depend on State, so all of them are
            // refreshed on each change.
            UpdateSelectionCommandsCanExecute();
            RaisePropertyChanged(nameof(OverlayText));
            RaisePropertyChanged(nameof(IsOverlayVisible));
        }

        private void OnSelectedScanModeCanScanPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(CanScan));
        }

        public override string ToString()
        {
            // Adds one to the index, so device index 0 is shown as the first device.
            return string.Format(Properties.Resources.Device0, DeviceIndex + 1);
        }
    }
}
