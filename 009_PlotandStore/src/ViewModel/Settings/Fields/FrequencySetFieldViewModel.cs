/*
 * Settings field that shows the base frequency set currently active on the device and lists every
 * choice from a shared FrequencySetHelper. It applies a newly selected set through the pipeline
 * bridge. Sets travel as display strings in the view and are converted to and from the
 * FrequencySet enum by the helper. PullApiState is called once by the constructor and again by
 * callers to refresh. It either marks loading as failed while the pipeline is busy or reads the
 * current set. Applying reports success or failure through the message-overlay callback.
 */
using EldaDex.API;
using EldaDex.API.Enums;
using IxdaVik.Commands;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Logging;

namespace Plot_and_Store.ViewModel.Settings.Fields
{
    public class FrequencySetFieldViewModel : MessageDisplayBase, IFieldViewModel, IDependOnApiState
    {
        /// <summary>
        /// Static, so all instances share one helper for string and enum conversion.
        /// </summary>
        private static readonly FrequencySetHelper _freqSetHelper = new();

        private readonly ILogger<FrequencySetFieldViewModel> _logger;
        private readonly ApiPipelineBridge _apiBridge;
        private readonly Action<string, string, MessageState> _showNewMessageOverlay;

        private bool _failedToLoadFrequency = false;
        /// <summary>
        /// True while the selection differs from the set last read from or written to the device.
        /// </summary>
        private bool _differentFrequencySelected = false;

        private readonly DelegateCommand _applyfrequencychange;
        private string _selectedFrequencySet;
        private FrequencySet _frequencySet;

        public FrequencySetFieldViewModel(ILogger<FrequencySetFieldViewModel> logger, ApiPipelineBridge apiBridge, Action<string, string, MessageState> showNewMessageOverlay)
        {
            _logger = logger;
			_apiBridge = apiBridge;
            _showNewMessageOverlay = showNewMessageOverlay;
            InvalidApiStateMessage = $"{Resources.CouldNotGetTheCurrentBaseFrequencySet} {IDependOnApiState.API_STATE_ERROR_RESOLUTION_MESSAGE}";

            // Built without a can-execute predicate, so the command's availability is not tied to
            // IsApiBusy.
            _applyfrequencychange = new DelegateCommand(OnApplyFrequencySetChange);

            // Loads the current set right away; if the pipeline is busy, the field starts in the
            // failed state instead.
            PullApiState();
		}

        public string Name => Resources.FrequencySet;
        public bool IsApiBusy { get; private set; }
        public IEnumerable<string> FrequencySets => _freqSetHelper.ToString(_freqSetHelper.PossibleChoices);
        public ICommand ApplyFrequencySetChange => _applyfrequencychange;
        public string SelectedFrequencySet
        {
            get => _selectedFrequencySet;
            set
            {
                _selectedFrequencySet = value;
                // Compares display strings, so picking the same text as the loaded set sets
                // DifferentFrequencySelected back to false.
                DifferentFrequencySelected = _selectedFrequencySet != _freqSetHelper.ToString(_frequencySet);
                RaisePropertyChanged(nameof(SelectedFrequencySet));
            }
        }
        public string InvalidApiStateMessage { get; }

        public bool FailedToLoadFrequency
        {
            get => _failedToLoadFrequency;
            set => SetProperty(ref _failedToLoadFrequency, value);
        }
        public bool DifferentFrequencySelected
        {
            get => _differentFrequencySelected;
            set => SetProperty(ref _differentFrequencySelected, value);
        }
        
        public void PullApiState()
        {
            // Clears any earlier message before the new state is read.
            ClearMessage();
            IsApiBusy = _apiBridge.IsPipelineBusy;
            // While busy, the bridge is not queried, and the previous set and selection are kept
            // but flagged as failed to load.
            if (IsApiBusy)
                FailedToLoadFrequency = true;
            else
                GetFreqSetInfo();
        }

        private void GetFreqSetInfo()
        {
            try
            {
                _frequencySet = _apiBridge.GetFrequencySet();
                // Setting the property also recomputes DifferentFrequencySelected, which is false
                // here because the selection now equals the loaded set.
                SelectedFrequencySet = _freqSetHelper.ToString(_frequencySet);
                RaisePropertyChanged(nameof(SelectedFrequencySet));

                FailedToLoadFrequency = false;
                _logger.LogInformation($"Loaded base frequency set as \"{SelectedFrequencySet}\"");
            }
            catch (Exception ex)
            {
                // Any exception from the bridge marks the load as failed instead of propagating,
                // leaving the previous set in place.
                _logger.LogWarning(ex, $"Could not get current base frequency set.");
                FailedToLoadFrequency = true;
            }
        }

        private void OnApplyFrequencySetChange(object commandParamater)
        {
            // Converted before the try, so an exception from ToEnum propagates to the command
            // rather than reaching the error overlay.
            FrequencySet frequencySet = _freqSetHelper.ToEnum(SelectedFrequencySet);
            try
            {
                // A false return is rethrown as an exception so both kinds of failure reach the
                // same logging and error overlay.
                if (!_apiBridge.SetFrequencySet(frequencySet))
                    throw new Exception($"Could not set base frequencies to set {frequencySet}.");

                // Only when SetPropertyQuiet reports a change is DifferentFrequencySelected
                // cleared and the success overlay shown; re-applying the stored set shows nothing.
                if (SetPropertyQuiet(ref _frequencySet, frequencySet))
                {
                    string messageText = string.Format(Resources.SuccessfullySetBaseFrequencySetTo0, SelectedFrequencySet);
                    _logger.LogInformation(messageText);
                    DifferentFrequencySelected = false;
                    _showNewMessageOverlay.Invoke(Resources.BaseFrequencyChanged, $"{messageText}\n{Resources.BeforeStreamingAllSensorsMustBeReAdded}", MessageState.Success);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, $"Could not set base frequency set to \"{SelectedFrequencySet}\".");
                _showNewMessageOverlay.Invoke(Resources.Error, string.Format(Resources.CouldNotSetTheBaseFrequencySet0, IDependOnApiState.API_STATE_ERROR_RESOLUTION_MESSAGE), MessageState.Error);
            }
        }
    }
}
