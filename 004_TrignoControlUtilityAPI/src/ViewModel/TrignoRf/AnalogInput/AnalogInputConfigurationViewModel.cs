using System;
using Microsoft.Xaml.Behaviors;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Utility.Enums;

namespace TrignoControlUtility_API.ViewModel.TrignoRf.AnalogInput
{
    /// <summary>
    /// A ViewModel representing the trigger input sample rate and range settings.
    /// </summary>
    internal class AnalogInputChannelViewModel
        : PropertyChangedBase
    {
        private readonly string _defaultChannelName;
        private readonly IAnalogInputChannel _model;

        /// <summary>
        /// Constructs a new trigger input sample rate and range ViewModel.
        /// </summary>
        public AnalogInputChannelViewModel(IAnalogInputChannel model)
        {
            // Kept so that a blank name entered by the user falls back to the channel's original
            // name.
            _defaultChannelName = model.Name;
            _model = model;
        }

        /// <summary>
        /// Gets whether this Trigger Input is enabled.
        /// </summary>
        public bool IsEnabled => _model.IsEnabled;
        /// <summary>
        /// Gets or sets the name of the trigger input.
        /// </summary>
        public string Name
        {
            get => _model.Name;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    // Blank or whitespace input never reaches the model; the original name is
                    // restored instead.
                    value = _defaultChannelName;
                }
                if (_model.Name != value)
                {
                    _model.Name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }
        /// <summary>
        /// Gets a list of input ranges that the SelectedInputRange can be.
        /// </summary>
        public IEnumerable<string> InputRange => _model.InputRangeGains.Keys.ToList();
        /// <summary>
        /// Gets or sets the input range in volts of the trigger input.
        /// </summary>
        public string SelectedInputRange
        {
            get => _model.InputRange;
            set
            {
                // No change notification is raised here, so bound views are not told that the
                // range changed.
                _model.InputRange = value;
                // The indexer throws KeyNotFoundException for a value that is not a key of
                // InputRangeGains; each key maps to an (input gain, output gain) pair.
                _model.InputGain = _model.InputRangeGains[value].Item1;
                _model.OutputGain = _model.InputRangeGains[value].Item2;
            }
        }
        /// <summary>
        /// Stores the channel number.
        /// </summary>
        public int ChannelNumber => _model.ChannelNumber;
        /// <summary>
        /// Gets the fixed sample rate.
        /// </summary>
        public int SampleRate => _model.SampleRate;
        /// <summary>
        /// Gets the sample rate unit.
        /// </summary>
        public string SampleRateUnit => _model.SampleRateUnit;
    }

    internal class AnalogInputConfigurationViewModel : PropertyChangedBase, IAnalogInputConfigurationViewModel
    {
        private static readonly EnabledAnalogInChannelsStringConverter _enabledAnalogInChannelsStringConverter = new();
        /// <summary>
        /// Built once for all instances: one display string per EnabledAnalogInChannels value, in
        /// enum declaration order.
        /// </summary>
        private static readonly IEnumerable<string> _enabledAnalogInChannelChoices = Enum
                                                                                        .GetValues(typeof(EnabledAnalogInChannels))
                                                                                        .Cast<EnabledAnalogInChannels>()
                                                                                        .Select(e => _enabledAnalogInChannelsStringConverter.ToString(e))
                                                                                        .ToArray();

        private readonly IAnalogInputControls _analogInputControls;
        private ApplicationStateModel _applicationStateModel;
        private EnabledAnalogInChannels _selectedEnabledAnalogInChannels;
        private IEnumerable<AnalogInputChannelViewModel> _analogInChannels;
        private DelegateCommand _loadInputsDelegateCommand;

        public AnalogInputConfigurationViewModel(IAnalogInputControls analogInputControls, ApplicationStateModel applicationState)
        {
            _analogInputControls = analogInputControls;
            _applicationStateModel = applicationState;

            _applicationStateModel.PropertyChanged += OnApplicationStateModelPropertyChanged;

            _loadInputsDelegateCommand = new DelegateCommand(LoadAnalogInputs);

            // Uses the default enum value, since no selection has been made before construction.
            SetAnalogInChannels();
        }

        /// <summary>
        /// Gets whether this trigger input control visibility is set to true.
        /// </summary>
        public bool IsVisible => _applicationStateModel.State != ApplicationState.PAIRING
                                && _applicationStateModel.State != ApplicationState.SCANNING
                                && _applicationStateModel.State != ApplicationState.POWERING_SENSORS_OFF;
        /// <summary>
        /// Gets the ICommand bound to pressing the load inputs button.
        /// </summary>
        public ICommand LoadInputsCommand => _loadInputsDelegateCommand;

        /// <summary>
        /// Gets the enabled trigger input channel choices.
        /// </summary>
        public IEnumerable<string> EnabledAnalogInChannelChoices => _enabledAnalogInChannelChoices;
        /// <summary>
        /// Gets or sets the selected choice of enabled trigger input channels.
        /// </summary>
        public EnabledAnalogInChannels SelectedEnabledAnalogInChannels
        {
            get => _selectedEnabledAnalogInChannels;
            // Changing the selection does not rebuild AnalogInChannels; SetAnalogInChannels must
            // be called for that.
            set => SetProperty(ref _selectedEnabledAnalogInChannels, value);
        }
        /// <summary>
        /// Gets or sets the trigger input channel ViewModels.
        /// </summary>
        public IEnumerable<AnalogInputChannelViewModel> AnalogInChannels
        {
            get => _analogInChannels;
            private set => SetProperty(ref _analogInChannels, value);
        }

        /// <summary>
        /// Resets the control back to its default state.
        /// </summary>
        public void SetAnalogInChannels()
        {
            var models = _analogInputControls.GetAnalogInputChannels(_selectedEnabledAnalogInChannels);
            List<AnalogInputChannelViewModel> vms = new();
            foreach (var model in models)
            {
                vms.Add(new AnalogInputChannelViewModel(model));
            }
            AnalogInChannels = vms;
        }

        public void SaveAnalogInputs()
        {
            _analogInputControls.SaveAnalogInputs();
        }

        /// <summary>
        /// Raises the IsVisible property when the ApplicationState changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnApplicationStateModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        private void LoadAnalogInputs(object obj)
        {
            var (items1, items2) = _analogInputControls.LoadAnalogInputs();
            SelectedEnabledAnalogInChannels = items1;
            // The channel choice is set before the channel list, and the list comes from the
            // loaded items rather than from the new choice.
            AnalogInChannels = items2.Select(item => new AnalogInputChannelViewModel(item)).ToList();
        }
    }

    internal class DisabledAnalogInputConfigurationViewModel : IAnalogInputConfigurationViewModel
    {
        public DisabledAnalogInputConfigurationViewModel() { }
    }
}
