/*
 * Keeps the Centro trigger settings in three sub view models (start/stop input, start/stop output,
 * sync output) and mirrors them onto the shared channel list of CentroTriggerChannelsViewModel.
 * SetState loads a CentroTriggerConfiguration into the sub view models with change events ignored,
 * then recomputes every channel role and which combo box entries are selectable. After that, each
 * change event from a sub view model recomputes only its own channel roles and then the
 * selectability. SaveChanges builds a configuration from the current state, passes it to the save
 * callback and keeps it as the baseline that DiscardChanges returns to.
 * LoadCachedConfigurationCommand applies a separately cached configuration without touching that
 * baseline.
 */
using EldaDex.API.Triggers;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plot_and_Store.Utility.CentroTriggers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CachedCentroTriggerConfiguration = SolmeLix.LocalMemory.Triggers.CentroTriggerConfiguration;

namespace Plot_and_Store.ViewModel.Triggers.Centro
{
    internal class CentroTriggerConfigViewModel : PropertyChangedBase
    {
        private readonly Action<CentroTriggerConfiguration> _saveState;
        private readonly Func<CachedCentroTriggerConfiguration> _loadCachedConfiguration;
        /// <summary>
        /// Built over the same three sub view model instances this class edits, so it reads the
        /// state that is being edited.
        /// </summary>
        private readonly CentroTriggerConfigurationGenerator _triggerConfigurationGenerator;
        private readonly CentroStartStopInputViewModel _startStopInputViewModel = new();
        private readonly CentroStartStopOutputViewModel _startStopOutputViewModel = new();
        private readonly CentroSyncOutputViewModel _syncOutputViewModel = new();

        /// <summary>
        /// The last saved or initial configuration: DiscardChanges restores it and SaveChanges
        /// replaces it.
        /// </summary>
        private CentroTriggerConfiguration _cachedTriggerConfig;
        /// <summary>
        /// Set to false while SetState pushes a whole configuration, so the sub view models' change
        /// events do not start a partial recomputation partway through.
        /// </summary>
        private bool _shouldHandleChangedEvents = true;

        public CentroTriggerChannelsViewModel CentroTriggerChannelsViewModel { get; } = new CentroTriggerChannelsViewModel();

        public CentroTriggerConfigViewModel(CentroTriggerConfiguration initialConfiguration, Action<CentroTriggerConfiguration> saveState, Func<CachedCentroTriggerConfiguration> loadCachedConfiguration)
        {
            _saveState = saveState;
            _loadCachedConfiguration = loadCachedConfiguration;
            _triggerConfigurationGenerator = new CentroTriggerConfigurationGenerator(_startStopInputViewModel, _startStopOutputViewModel, _syncOutputViewModel);
            _cachedTriggerConfig = initialConfiguration;
            // State is set before the event handlers are attached, so loading the initial
            // configuration raises nothing into this class, apart from any effect of the
            // _shouldHandleChangedEvents guard.
            SetState(_cachedTriggerConfig);

            _startStopInputViewModel.CentroStartStopInputChanged += OnStartStopInputChanged;
            _startStopOutputViewModel.CentroStartStopOutputChanged += OnStartStopOutputChanged;
            _syncOutputViewModel.CentroSyncOutputChanged += OnSyncOutputChanged;

            LoadCachedConfigurationCommand = new DelegateCommand(OnLoadCachedConfiguration);
        }

        public CentroStartStopInputViewModel StartStopInputViewModel => _startStopInputViewModel;
        public CentroStartStopOutputViewModel StartStopOutputViewModel => _startStopOutputViewModel;
        public CentroSyncOutputViewModel SyncOutputViewModel => _syncOutputViewModel;
        public ICommand LoadCachedConfigurationCommand { get; }

        public void SaveChanges()
        {
            var triggerConfiguration = _triggerConfigurationGenerator.GetCurrentTriggerConfiguration();
            // The callback runs before the baseline is replaced; if it throws,
            // _cachedTriggerConfig keeps the previous configuration.
            _saveState(triggerConfiguration);
            _cachedTriggerConfig = triggerConfiguration;
        }

        public void DiscardChanges()
        {
            SetState(_cachedTriggerConfig);
        }

        /// <summary>
        /// Order matters. Each sub view model is filled first, then the three role updates read the
        /// selections just loaded. UpdateActiveChannels runs last because its rules for the input
        /// lists depend on those same selections and enabled flags.
        /// </summary>
        private void SetState(CentroTriggerConfiguration triggerConfiguration)
        {
            _shouldHandleChangedEvents = false;

            _startStopInputViewModel.SetStateFromModel(triggerConfiguration.InputTrigger, triggerConfiguration.IsStartInputTriggerEnabled, triggerConfiguration.IsStopInputTriggerEnabled);
            _startStopOutputViewModel.SetStateFromModel(triggerConfiguration.StartOutputTrigger, triggerConfiguration.StopOutputTrigger);
            _syncOutputViewModel.SetStateFromModel(triggerConfiguration.BeaconSync);

            UpdateInputTriggerChannels();
            UpdateOutputTriggerChannels();
            UpdateBeaconSyncChannels();
            UpdateActiveChannels();

            _shouldHandleChangedEvents = true;
        }

        /// <summary>
        /// Channel numbers start at 1 and list indices at 0, so index i stands for channel i + 1.
        /// Example: if AvailableCentroTriggerChannels is {1, 3}, indices 0 and 2 become selectable
        /// in all five lists, and indices 1 and 3 do not.
        /// </summary>
        private void UpdateActiveChannels()
        {
            for (var i = 0; i < 4; i++)
            {
                if (CentroTriggerChannelsViewModel.AvailableCentroTriggerChannels.Contains(i + 1))
                {
                    _startStopInputViewModel.StartInputChannels[i].IsSelectable = true;
                    _startStopInputViewModel.StopInputChannels[i].IsSelectable = true;
                    _startStopOutputViewModel.StartOutputChannels[i].IsSelectable = true;
                    _startStopOutputViewModel.StopOutputChannels[i].IsSelectable = true;
                    _syncOutputViewModel.SyncOutputChannels[i].IsSelectable = true;
                }
                else
                {
                    _startStopInputViewModel.StartInputChannels[i].IsSelectable = false;
                    _startStopInputViewModel.StopInputChannels[i].IsSelectable = false;
                    _startStopOutputViewModel.StartOutputChannels[i].IsSelectable = false;
                    _startStopOutputViewModel.StopOutputChannels[i].IsSelectable = false;
                    _syncOutputViewModel.SyncOutputChannels[i].IsSelectable = false;
                }
            }

            //deal with edge cases related to the interactions between the input driven triggers

            if (_startStopInputViewModel.IsStartInputTriggerEnabled)
            {
                //if the start is enabled then make the selected stop channel settable
                _startStopInputViewModel.StopInputChannels[_startStopInputViewModel.SelectedStartInputChannel - 1].IsSelectable = true;
            }
            if (_startStopInputViewModel.IsStopInputTriggerEnabled)
            {
                //if the stop is enabled then make the selected start channel settable
                _startStopInputViewModel.StartInputChannels[_startStopInputViewModel.SelectedStopInputChannel - 1].IsSelectable = true;
            }
            // Runs after the two rules above and overrides them. Example: with start and stop both
            // enabled on channel 2, index 1 ends up unselectable in both the start list and the
            // stop list.
            if (_startStopInputViewModel.IsStartInputTriggerEnabled && _startStopInputViewModel.IsStopInputTriggerEnabled && (_startStopInputViewModel.SelectedStartInputChannel == _startStopInputViewModel.SelectedStopInputChannel))
            {
                //if the start and stop are on the same channel then make options for both start and stop on channel not selectable
                _startStopInputViewModel.StartInputChannels[_startStopInputViewModel.SelectedStopInputChannel - 1].IsSelectable = false;
                _startStopInputViewModel.StopInputChannels[_startStopInputViewModel.SelectedStartInputChannel - 1].IsSelectable = false;
            }
        }

        /// <summary>
        /// A lazy query: each call filters the current Channels again, so a status changed in
        /// between is seen.
        /// </summary>
        private IEnumerable<CentroTriggerChannel> GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus status)
        {
            return CentroTriggerChannelsViewModel.Channels.Where(c => c.Status.Equals(status));
        }

        /// <summary>
        /// Clears the previous input roles before assigning new ones, because disabling a channel
        /// also sets it to DISABLED. Only the first channel with each input status is cleared.
        /// </summary>
        private void UpdateInputTriggerChannels()
        {
            var selectedStartInputChannel = _startStopInputViewModel.SelectedStartInputChannel - 1;
            var selectedStopInputChannel = _startStopInputViewModel.SelectedStopInputChannel - 1;

            if (GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.START_INPUT).Any())
            {
                GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.START_INPUT).First().IsEnabled = false;
            }
            if (GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.STOP_INPUT).Any())
            {
                GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.STOP_INPUT).First().IsEnabled = false;
            }
            if (GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.START_STOP_INPUT).Any())
            {
                GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.START_STOP_INPUT).First().IsEnabled = false;
            }

            // Example: start and stop both enabled on channel 3 give index 2 for both, so only
            // that channel is enabled, as START_STOP_INPUT, and IsSingleInput is set. The > -1
            // checks keep selections of 0 or less from counting as a match.
            if (_startStopInputViewModel.IsStartInputTriggerEnabled && _startStopInputViewModel.IsStopInputTriggerEnabled && selectedStartInputChannel > -1 && selectedStopInputChannel > -1 && selectedStartInputChannel == selectedStopInputChannel)
            {
                _startStopInputViewModel.IsSingleInput = true;
                CentroTriggerChannelsViewModel.Channels[selectedStopInputChannel].IsEnabled = true;
                CentroTriggerChannelsViewModel.Channels[selectedStopInputChannel].Status = CentroTriggerChannel.CentroTriggerStatus.START_STOP_INPUT;
                return;
            }
            _startStopInputViewModel.IsSingleInput = false;
            if (_startStopInputViewModel.IsStartInputTriggerEnabled)
            {
                // IsEnabled is set before Status, since setting IsEnabled to false would reset
                // Status to DISABLED. Enabling keeps the status, which the next line then
                // overwrites.
                CentroTriggerChannelsViewModel.Channels[selectedStartInputChannel].IsEnabled = true;
                CentroTriggerChannelsViewModel.Channels[selectedStartInputChannel].Status = CentroTriggerChannel.CentroTriggerStatus.START_INPUT;
            }
            if (_startStopInputViewModel.IsStopInputTriggerEnabled)
            {
                CentroTriggerChannelsViewModel.Channels[selectedStopInputChannel].IsEnabled = true;
                CentroTriggerChannelsViewModel.Channels[selectedStopInputChannel].Status = CentroTriggerChannel.CentroTriggerStatus.STOP_INPUT;
            }
        }

        private void UpdateOutputTriggerChannels()
        {
            // Outputs follow the input pattern but have no combined role. If start output and stop
            // output pick the same channel, the stop assignment runs second, so that channel ends
            // as STOP_OUTPUT.
            var selectedStartOutputChannel = _startStopOutputViewModel.SelectedStartOutputChannel - 1;
            var selectedStopOutputChannel = _startStopOutputViewModel.SelectedStopOutputChannel - 1;

            if (GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.START_OUTPUT).Any())
            {
                GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.START_OUTPUT).First().IsEnabled = false;
            }
            if (GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.STOP_OUTPUT).Any())
            {
                GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.STOP_OUTPUT).First().IsEnabled = false;
            }
            if (_startStopOutputViewModel.IsStartOutputTriggerEnabled)
            {
                CentroTriggerChannelsViewModel.Channels[selectedStartOutputChannel].IsEnabled = true;
                CentroTriggerChannelsViewModel.Channels[selectedStartOutputChannel].Status = CentroTriggerChannel.CentroTriggerStatus.START_OUTPUT;
            }
            if (_startStopOutputViewModel.IsStopOutputTriggerEnabled)
            {
                CentroTriggerChannelsViewModel.Channels[selectedStopOutputChannel].IsEnabled = true;
                CentroTriggerChannelsViewModel.Channels[selectedStopOutputChannel].Status = CentroTriggerChannel.CentroTriggerStatus.STOP_OUTPUT;
            }
        }

        private void UpdateBeaconSyncChannels()
        {
            // The channel that currently holds SYNC_OUTPUT is disabled before the selected channel
            // is marked, so moving the sync output frees its old channel.
            var selectedSyncOutputChannel = _syncOutputViewModel.SelectedSyncOutputChannel - 1;

            if (GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.SYNC_OUTPUT).Any())
            {
                GetChannelsWithStatus(CentroTriggerChannel.CentroTriggerStatus.SYNC_OUTPUT).First().IsEnabled = false;
            }
            if (_syncOutputViewModel.IsSyncOutputEnabled)
            {
                CentroTriggerChannelsViewModel.Channels[selectedSyncOutputChannel].IsEnabled = true;
                CentroTriggerChannelsViewModel.Channels[selectedSyncOutputChannel].Status = CentroTriggerChannel.CentroTriggerStatus.SYNC_OUTPUT;
            }
        }

        private void OnStartStopInputChanged(object? sender, EventArgs e)
        {
            HandleChangedEvent(UpdateInputTriggerChannels);
        }

        private void OnStartStopOutputChanged(object? sender, EventArgs e)
        {
            HandleChangedEvent(UpdateOutputTriggerChannels);
        }

        private void OnSyncOutputChanged(object? sender, EventArgs e)
        {
            HandleChangedEvent(UpdateBeaconSyncChannels);
        }

        /// <summary>
        /// Shared by the three change handlers. It does nothing while SetState is running;
        /// otherwise it recomputes only the roles tied to the event's source, then the
        /// selectability of all lists.
        /// </summary>
        private void HandleChangedEvent(Action updateRelatedChannels)
        {
            if (!_shouldHandleChangedEvents)
            {
                return;
            }

            updateRelatedChannels();
            UpdateActiveChannels();
        }

        /// <summary>
        /// Builds a new CentroTriggerConfiguration from the cached one, creating empty trigger
        /// objects where the cached ones are null, and applies it with SetState.
        /// _cachedTriggerConfig is not changed, so DiscardChanges still returns to the last saved
        /// state, and only SaveChanges makes the loaded values the baseline.
        /// </summary>
        private void OnLoadCachedConfiguration(object? obj)
        {
            var savedConfig = _loadCachedConfiguration();

            var triggerConfig = new CentroTriggerConfiguration
            {
                InputTrigger = savedConfig.InputTrigger is null ? new() : new(savedConfig.InputTrigger),
                StartOutputTrigger = savedConfig.StartOutputTrigger is null ? new() : new(savedConfig.StartOutputTrigger),
                StopOutputTrigger = savedConfig.StopOutputTrigger is null ? new() : new(savedConfig.StopOutputTrigger),
                BeaconSync = savedConfig.BeaconSync is null ? new() : new(savedConfig.BeaconSync),
                IsEventButton1Enabled = savedConfig.IsEventButton1Enabled,
                IsEventButton2Enabled = savedConfig.IsEventButton2Enabled,
                IsStartInputTriggerEnabled = savedConfig.IsStartInputTriggerEnabled,
                IsStopInputTriggerEnabled = savedConfig.IsStopInputTriggerEnabled,
                IsOutputTriggerEnabled = savedConfig.IsOutputTriggerEnabled,
            };

            SetState(triggerConfig);
        }
    }
}
