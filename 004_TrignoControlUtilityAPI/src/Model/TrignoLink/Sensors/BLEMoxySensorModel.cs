/*
 * Model for a configurable BLE sensor that passes its update-type choice straight through to its
 * bridge and overrides the UI label. Opening configuration builds a configuration view model from
 * the application state and this model, then hands it to the bridge to show.
 */
using System.Windows.Input;

using IxdaVik.Commands;

using Microsoft.Extensions.Logging;

using TrignoControlUtility_API.Bridge.TrignoLink.Sensors;
using TrignoControlUtility_API.ViewModel.TrignoLink.Configuration;

namespace TrignoControlUtility_API.Model.TrignoLink.Sensors
{
    internal class BLEMoxySensorModel : BLESensorModel, IConfigurableSensor
    {
        private readonly IBLEMoxySensorBridge _bridgeModel;

        public BLEMoxySensorModel(IBLEMoxySensorBridge bridgeModel)
            : base(bridgeModel)
        {
            _bridgeModel = bridgeModel;
            // For SensorNumber 2 this is "2, " followed by the transmission type name, so the
            // label includes the sensor number.
            UiIdentifier = $"{_bridgeModel.SensorNumber}, {TransmissionTypeName}";
        }

        public string SelectedUpdateType
        {
            get => _bridgeModel.SelectedUpdateType;
            // Writes straight to the bridge with no change notification raised here.
            set => _bridgeModel.SelectedUpdateType = value;
        }

        public IEnumerable<string> UpdateTypes => _bridgeModel.UpdateTypes;

        public override string UiIdentifier { get; }

        public ICommand ConfigureCommand { get; set; }

        public void OpenConfiguration(IApplicationStateModel applicationState)
        {
            var configurationViewModel = new BLEMoxyConfigurationViewModel(applicationState, this);
            _bridgeModel.OpenConfiguration(configurationViewModel);
        }
    }
}
