/*
 * Builds a CentroTriggerConfiguration from three view models: the start/stop input settings, the
 * start/stop output settings and the sync output settings. GetCurrentTriggerConfiguration creates
 * a new configuration on each call and applies the input, output and beacon sync settings in that
 * order. The output-enabled flag is written by both the output step and the sync step, using the
 * same expression. In every step, a channel chosen in the view model is 1-based and is turned into
 * a 0-based byte. Selecting the 3.3V option gives a non-inverted channel, so leaving it unselected
 * gives an inverted one.
 */
using EldaDex.API.Enums;
using EldaDex.API.Triggers;
using Plot_and_Store.ViewModel.Triggers.Centro;

namespace Plot_and_Store.Utility.CentroTriggers
{
    internal class CentroTriggerConfigurationGenerator
    {
        private readonly CentroStartStopInputViewModel _inputTriggerConfigViewModel;
        private readonly CentroStartStopOutputViewModel _outputTriggerConfigViewModel;
        private readonly CentroSyncOutputViewModel _beaconSyncConfigViewModel;

        public CentroTriggerConfigurationGenerator(CentroStartStopInputViewModel inputTriggerConfigViewModel,
            CentroStartStopOutputViewModel outputTriggerConfigViewModel, CentroSyncOutputViewModel beaconSyncConfigViewModel)
        {
            _inputTriggerConfigViewModel = inputTriggerConfigViewModel;
            _outputTriggerConfigViewModel = outputTriggerConfigViewModel;
            _beaconSyncConfigViewModel = beaconSyncConfigViewModel;
        }

        public CentroTriggerConfiguration GetCurrentTriggerConfiguration()
        {
            var triggerConfiguration = new CentroTriggerConfiguration();

            ApplyInputTriggerConfiguration(triggerConfiguration);
            ApplyOutputTriggerConfiguration(triggerConfiguration);
            ApplyBeaconSyncConfiguration(triggerConfiguration);

            return triggerConfiguration;
        }

        private void ApplyInputTriggerConfiguration(CentroTriggerConfiguration triggerConfiguration)
        {
            CentroInputTriggerType centroInputTriggerType = _inputTriggerConfigViewModel.GetInputTriggerType();

            var isInverted = !_inputTriggerConfigViewModel.IsStartInput33VSelected;
            var isStopInverted = !_inputTriggerConfigViewModel.IsStopInput33VSelected;

            // Converts the 1-based view-model channel to 0-based, so channel 1 becomes 0 and
            // channel 4 becomes 3.
            int startChannel = _inputTriggerConfigViewModel.SelectedStartInputChannel - 1;
            int stopChannel = _inputTriggerConfigViewModel.SelectedStopInputChannel - 1;

            triggerConfiguration.IsStartInputTriggerEnabled = _inputTriggerConfigViewModel.IsStartInputTriggerEnabled;
            triggerConfiguration.IsStopInputTriggerEnabled = _inputTriggerConfigViewModel.IsStopInputTriggerEnabled;


            // When only the stop input is enabled, both channel slots get the stop channel and its
            // inversion. Every other combination, including both inputs disabled, puts the start
            // channel in the start slot.
            if (_inputTriggerConfigViewModel is { IsStartInputTriggerEnabled: false, IsStopInputTriggerEnabled: true })
            {
                triggerConfiguration.InputTrigger = new CentroInputTrigger(centroInputTriggerType,
                    new CentroTriggerChannelSettings(isStopInverted, (byte)stopChannel),
                    new CentroTriggerChannelSettings(isStopInverted, (byte)stopChannel), 0, 0, 0);
            }
            else
            {
                triggerConfiguration.InputTrigger = new CentroInputTrigger(centroInputTriggerType,
                    new CentroTriggerChannelSettings(isInverted, (byte)startChannel),
                    new CentroTriggerChannelSettings(isStopInverted, (byte)stopChannel), 0, 0, 0);
            }
        }

        private void ApplyOutputTriggerConfiguration(CentroTriggerConfiguration triggerConfiguration)
        {
            var isInverted = !_outputTriggerConfigViewModel.IsStartOutput33VSelected;
            var isStopInverted = !_outputTriggerConfigViewModel.IsStopOutput33VSelected;

            int startChannel = _outputTriggerConfigViewModel.SelectedStartOutputChannel - 1;
            int stopChannel = _outputTriggerConfigViewModel.SelectedStopOutputChannel - 1;


            // Output triggering counts as enabled if any one of the start output, stop output or
            // sync output is on. The enable flags are kept here and not in the trigger objects
            // built below.
            triggerConfiguration.IsOutputTriggerEnabled = _outputTriggerConfigViewModel.IsStartOutputTriggerEnabled
                                                          || _outputTriggerConfigViewModel.IsStopOutputTriggerEnabled
                                                          || _beaconSyncConfigViewModel.IsSyncOutputEnabled;

            // Both output triggers are always built, whether or not they are enabled, so the
            // configuration never leaves these fields unset.
            triggerConfiguration.StartOutputTrigger = new CentroOutputTrigger(
                _outputTriggerConfigViewModel.GetStartOutputTriggerType(),
                new CentroTriggerChannelSettings(isInverted, (byte)startChannel), -1);

            triggerConfiguration.StopOutputTrigger = new CentroOutputTrigger(
                _outputTriggerConfigViewModel.GetStopOutputTriggerType(),
                new CentroTriggerChannelSettings(isStopInverted, (byte)stopChannel), 10000); // Arbitrary
        }

        private void ApplyBeaconSyncConfiguration(CentroTriggerConfiguration triggerConfiguration)
        {
            var isInverted = !_beaconSyncConfigViewModel.IsSyncOutput33VSelected;
            int channel = _beaconSyncConfigViewModel.SelectedSyncOutputChannel - 1;

            // This repeats the expression used in the output step and reads the same properties,
            // so the flag ends up the same whichever step runs last.
            triggerConfiguration.IsOutputTriggerEnabled = _outputTriggerConfigViewModel.IsStartOutputTriggerEnabled
                                                          || _outputTriggerConfigViewModel.IsStopOutputTriggerEnabled
                                                          || _beaconSyncConfigViewModel.IsSyncOutputEnabled;

            // Only the frequencies 74, 37 and 148 produce a BeaconSync. Any other value leaves
            // BeaconSync as the new configuration set it.
            switch (_beaconSyncConfigViewModel.SelectedSyncOutputFrequency)
            {
                case 74:
                    // The enabled state is passed through, so the channel settings are filled in
                    // even when sync output is off. For 74 the arguments are false, 1 and 0.
                    triggerConfiguration.BeaconSync = new CentroBeaconSync(
                        new CentroTriggerChannelSettings(isInverted, (byte)channel),
                        _beaconSyncConfigViewModel.IsSyncOutputEnabled,
                        false,
                        1, 0);
                    break;
                case 37:
                    // For 37 the arguments are false, 2 and 0.
                    triggerConfiguration.BeaconSync = new CentroBeaconSync(
                        new CentroTriggerChannelSettings(isInverted, (byte)channel),
                        _beaconSyncConfigViewModel.IsSyncOutputEnabled,
                        false,
                        2, 0);
                    break;
                case 148:
                    // For 148 the arguments are true, 2 and 0.
                    triggerConfiguration.BeaconSync = new CentroBeaconSync(
                        new CentroTriggerChannelSettings(isInverted, (byte)channel),
                        _beaconSyncConfigViewModel.IsSyncOutputEnabled,
                        true,
                        2, 0);
                    break;
            }
        }
    }
}
