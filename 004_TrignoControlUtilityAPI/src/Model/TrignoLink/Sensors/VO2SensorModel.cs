/*
 * Model for a configurable BLE sensor that exposes the bridge's calibration volume, mask size,
 * vent size and weight settings. Each setting is read from or written to the bridge directly, and
 * no change notification is raised here. The three option lists also come from the bridge. Opening
 * configuration creates a configuration view model from the application state and this model, then
 * hands it to the bridge to show.
 */
using System.Windows.Input;

using IxdaVik.Commands;

using Microsoft.Extensions.Logging;

using TrignoControlUtility_API.Bridge.TrignoLink.Sensors;
using TrignoControlUtility_API.ViewModel.TrignoLink.Configuration;

namespace TrignoControlUtility_API.Model.TrignoLink.Sensors
{
    internal class VO2SensorModel : BLESensorModel, IConfigurableSensor
    {
        private readonly IVO2SensorBridge _bridgeModel;

        public VO2SensorModel(IVO2SensorBridge bridgeModel)
            : base(bridgeModel)
        {
            _bridgeModel = bridgeModel;
        }

        public string SelectedCalibrationVolume
        {
            get => _bridgeModel.SelectedCalibrationVolume;
            set => _bridgeModel.SelectedCalibrationVolume = value;
        }
        public IEnumerable<string> CalibrationVolumes => _bridgeModel.CalibrationVolumes;

        public string SelectedMaskSize
        {
            get => _bridgeModel.SelectedMaskSize;
            set => _bridgeModel.SelectedMaskSize = value;
        }

        public IEnumerable<string> MaskSizes => _bridgeModel.MaskSizes;

        public string SelectedVentSize
        {
            get => _bridgeModel.SelectedVentSize;
            set => _bridgeModel.SelectedVentSize = value;
        }

        public IEnumerable<string> VentSizes => _bridgeModel.VentSizes;

        /// <summary>
        /// A float kept on the bridge; this model does not check the value or its range.
        /// </summary>
        public float Weight
        {
            get => _bridgeModel.Weight;
            set => _bridgeModel.Weight = value;
        }

        public ICommand ConfigureCommand { get; set; }

        public void OpenConfiguration(IApplicationStateModel applicationState)
        {
            // The view model is given this model, so edits made in it go through these
            // pass-through properties to the bridge.
            var configurationViewModel = new VO2ConfigurationViewModel(applicationState, this);
            _bridgeModel.OpenConfiguration(configurationViewModel);
        }
    }
}
