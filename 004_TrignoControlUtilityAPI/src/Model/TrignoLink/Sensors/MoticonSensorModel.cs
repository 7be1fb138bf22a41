/*
 * Model for a configurable BLE sensor whose mode list and selected mode are read and written on
 * its bridge. Opening configuration creates a configuration view model from the application state
 * and this model, and passes it to the bridge to display. Setting SelectedMode raises no change
 * notification here.
 */
using System.Windows.Input;

using IxdaVik.Commands;

using Microsoft.Extensions.Logging;

using TrignoControlUtility_API.Bridge.TrignoLink.Sensors;
using TrignoControlUtility_API.ViewModel.TrignoLink.Configuration;

namespace TrignoControlUtility_API.Model.TrignoLink.Sensors
{
    internal class MoticonSensorModel : BLESensorModel, IConfigurableSensor
    {
        private readonly IMoticonSensorBridge _bridgeModel;

        public MoticonSensorModel(IMoticonSensorBridge bridgeModel)
            : base(bridgeModel)
        {
            _bridgeModel = bridgeModel;
        }

        public List<string> Modes
        {
            get => _bridgeModel.Modes;
        }
        public string SelectedMode
        {
            get => _bridgeModel.SelectedMode;
            set => _bridgeModel.SelectedMode = value;
        }

        public ICommand ConfigureCommand { get; set; }

        public void OpenConfiguration(IApplicationStateModel applicationState)
        {
            var configurationViewModel = new MoticonConfigurationViewModel(applicationState, this);
            _bridgeModel.OpenConfiguration(configurationViewModel);
        }
    }
}
