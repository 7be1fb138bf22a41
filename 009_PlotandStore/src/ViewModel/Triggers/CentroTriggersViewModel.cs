/*
 * Holds the Centro trigger configuration used to set up a stream and mirrors its enabled state
 * into three bindable flags. A child config view model edits the settings. Saving replaces the
 * held configuration, writes a converted copy to TriggerStorage and refreshes the flags. Change
 * events from the child's input, output and sync panels update the flags before any save.
 * GetTriggerConfigurer wraps whichever configuration is held at the time of the call.
 */
using SolmeLix.LocalMemory.Configuration.Trigger;
using SolmeLix.LocalMemory.Triggers;
using EldaDex.API.Triggers;
using IxdaVik.BaseClasses;
using Plot_and_Store.ViewModel.Triggers.Centro;
using System;
using CentroTriggerConfiguration = EldaDex.API.Triggers.CentroTriggerConfiguration;

namespace Plot_and_Store.ViewModel.Triggers
{
    internal class CentroTriggersViewModel : PropertyChangedBase, ITriggersViewModel
    {
        private readonly TriggerStorage _triggerStorage;
        private readonly CentroTriggerConfigViewModel _centroTriggerConfigViewModel;
        private CentroTriggerConfiguration _triggerConfiguration;
        private bool _isStartInputTriggerEnabled;
        private bool _isStopInputTriggerEnabled;
        private bool _isOutputTriggerEnabled;

        public CentroTriggerConfigViewModel CentroTriggerConfigurationVM
        {
            get { return _centroTriggerConfigViewModel; }
        }

        public CentroTriggersViewModel(TriggerStorage triggerStorage)
        {
            // A default configuration is used until the first save.
            _triggerConfiguration = new CentroTriggerConfiguration();
            _triggerStorage = triggerStorage;
            // The child receives the save callback and the storage Read delegate, so the child
            // decides when to save and when to load.
            _centroTriggerConfigViewModel = new CentroTriggerConfigViewModel(_triggerConfiguration, SaveCentroTriggers, triggerStorage.Read);
            _centroTriggerConfigViewModel.StartStopInputViewModel.CentroStartStopInputChanged += OnStartStopInputTriggersChanged;
            _centroTriggerConfigViewModel.StartStopOutputViewModel.CentroStartStopOutputChanged += OnOutputTriggersChanged;
            _centroTriggerConfigViewModel.SyncOutputViewModel.CentroSyncOutputChanged += OnSyncOutputTriggersChanged;
        }


        public bool IsStartInputTriggerEnabled
        {
            get => _isStartInputTriggerEnabled;
            set => SetProperty(ref _isStartInputTriggerEnabled, value);
        }
        public bool IsStopInputTriggerEnabled
        {
            get => _isStopInputTriggerEnabled;
            set => SetProperty(ref _isStopInputTriggerEnabled, value);
        }
        public bool IsOutputTriggerEnabled
        {
            get => _isOutputTriggerEnabled;
            set => SetProperty(ref _isOutputTriggerEnabled, value);
        }

        public bool IsDelayedStream { private get; set; }

        public bool IsTimedStream { private get; set; }

        /// <summary>
        /// A new configurer is made on each call and keeps the configuration object held at that
        /// moment; a later save replaces the field, not that object.
        /// </summary>
        public ITriggerConfigurer GetTriggerConfigurer() =>
            new CentroTriggerConfigurer(_triggerConfiguration);
        private void SaveCentroTriggers(CentroTriggerConfiguration triggerConfiguration)
        {
            // The held reference is replaced before writing, so later configurers and storage
            // reflect the same settings.
            _triggerConfiguration = triggerConfiguration;
            _triggerStorage.Write(ToApiType(_triggerConfiguration));
            IsStartInputTriggerEnabled = triggerConfiguration.IsStartInputTriggerEnabled;
            IsStopInputTriggerEnabled = triggerConfiguration.IsStopInputTriggerEnabled;
            IsOutputTriggerEnabled = triggerConfiguration.IsOutputTriggerEnabled;
        }

        /// <summary>
        /// Copies each field one to one into the storage type, passing each of the four trigger
        /// settings through its own ToApi conversion.
        /// </summary>
        private static SolmeLix.LocalMemory.Triggers
                .CentroTriggerConfiguration
            ToApiType(CentroTriggerConfiguration
                    triggerConfiguration) =>
            new SolmeLix.LocalMemory.Triggers.CentroTriggerConfiguration
            {
                InputTrigger = triggerConfiguration.InputTrigger.ToApi(),
                StartOutputTrigger = triggerConfiguration.StartOutputTrigger.ToApi(),
                StopOutputTrigger = triggerConfiguration.StopOutputTrigger.ToApi(),
                BeaconSync = triggerConfiguration.BeaconSync.ToApi(),
                IsEventButton1Enabled = triggerConfiguration.IsEventButton1Enabled,
                IsEventButton2Enabled = triggerConfiguration.IsEventButton2Enabled,
                IsStartInputTriggerEnabled = triggerConfiguration
                    .IsStartInputTriggerEnabled,
                IsStopInputTriggerEnabled = triggerConfiguration.IsStopInputTriggerEnabled,
                IsOutputTriggerEnabled = triggerConfiguration.IsOutputTriggerEnabled
            };

        //Some weird circumstances of Centro an need to update the outer triggers viewmodel properly
        private void OnStartStopInputTriggersChanged(object sender, EventArgs e)
        {
            // Reads the live state of the input panel, so the flags follow edits even before they
            // are saved.
            IsStartInputTriggerEnabled = _centroTriggerConfigViewModel.StartStopInputViewModel.IsStartInputTriggerEnabled;
            IsStopInputTriggerEnabled = _centroTriggerConfigViewModel.StartStopInputViewModel.IsStopInputTriggerEnabled;
            RaisePropertyChanged(nameof(IsStartInputTriggerEnabled));
            RaisePropertyChanged(nameof(IsStopInputTriggerEnabled));
        }

        private void OnOutputTriggersChanged(object sender, EventArgs e)
        {
            // Output counts as enabled when any of sync output, start output or stop output is on;
            // with only stop output on, the result is still true.
            IsOutputTriggerEnabled = _centroTriggerConfigViewModel.SyncOutputViewModel.IsSyncOutputEnabled || _centroTriggerConfigViewModel.StartStopOutputViewModel.IsStartOutputTriggerEnabled || _centroTriggerConfigViewModel.StartStopOutputViewModel.IsStopOutputTriggerEnabled;
            RaisePropertyChanged(nameof(IsOutputTriggerEnabled));
        }

        private void OnSyncOutputTriggersChanged(object sender, EventArgs e)
        {
            // Applies the same rule as OnOutputTriggersChanged, triggered by the sync output
            // panel.
            IsOutputTriggerEnabled = _centroTriggerConfigViewModel.SyncOutputViewModel.IsSyncOutputEnabled || _centroTriggerConfigViewModel.StartStopOutputViewModel.IsStartOutputTriggerEnabled || _centroTriggerConfigViewModel.StartStopOutputViewModel.IsStopOutputTriggerEnabled;
            RaisePropertyChanged(nameof(IsOutputTriggerEnabled));

        }
    }
}
