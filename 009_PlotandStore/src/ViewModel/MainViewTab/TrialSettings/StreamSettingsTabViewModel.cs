/*
 * Backs the stream settings tab by exposing the shared streaming info, a tag manager over its own
 * AppliedTags collection, and a toggle for the advanced settings panel. It listens to the
 * configuration overview and sets the panel's visibility whenever HasSensors changes. The panel is
 * opened for exactly one sensor with one to four channels and closed otherwise.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Tags;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TrignoControlUtility_API.Bridge.TrignoRf;

namespace Plot_and_Store.ViewModel.MainViewTab.TrialSettings
{
    public class StreamSettingsTabViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Initialised with the field so it already exists when the constructor hands it to the tag
        /// manager factory.
        /// </summary>
        public ObservableCollection<TagDto> AppliedTags { get; } = new ObservableCollection<TagDto>();
        public StreamSettingsTabViewModel(StreamingInfoViewModel streamingInfo, ConfigurationOverviewViewModel configurationOverview, TrialSettingsViewModelDependencyFactory dependencyFactory) 
        {
            StreamingInfo = streamingInfo;
            _configurationOverview = configurationOverview;
            TagManager = dependencyFactory.GetTagManager(AppliedTags);

            _toggleAdvanceSettings = new DelegateCommand(ToggleAdvanceSettings);

            _configurationOverview.PropertyChanged += PropertyChangedHandler;
            IsAdvanceSettingsVisible = false;
        }

        #region Local Variables
        private readonly DelegateCommand _toggleAdvanceSettings;
        private bool _isAdvanceSettingsVisible;
        private ConfigurationOverviewViewModel _configurationOverview;
        #endregion


        #region Properties 

        public StreamingInfoViewModel StreamingInfo { get; }

        public ConfigurationOverviewViewModel ConfigurationOverview 
        { 
            get => _configurationOverview;
            set => SetProperty(ref _configurationOverview, value);
        }

        public TagManagerViewModel TagManager { get; }

        public ICommand ToggleAdvanceSettingsCommand => _toggleAdvanceSettings;

        public bool IsAdvanceSettingsVisible
        {
            get => _isAdvanceSettingsVisible;
            set => SetProperty(ref _isAdvanceSettingsVisible, value);
        }

        #endregion Properties
        #region Private Methods

        private void ToggleAdvanceSettings(object obj)
        {
            IsAdvanceSettingsVisible = !IsAdvanceSettingsVisible;
        }

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ConfigurationOverview.HasSensors))
            {
                // Example: one sensor with 3 channels shows the panel; two sensors, or one sensor
                // with 0 or 5 channels, hides it, replacing whatever the toggle command had set.
                bool showAdvanceSettings = _configurationOverview.RFBridge.Sensors.Count() == 1;
                if (showAdvanceSettings)
                {
                    showAdvanceSettings = Enumerable.Range(1, 4).Contains(_configurationOverview.RFBridge.Sensors.First().SensorBridgeChannels.Count());
                }
                IsAdvanceSettingsVisible = showAdvanceSettings;
            }
        }
        #endregion Private Methods
    }


}
