/*
 * Coordinates the trial settings view by building the stream-settings and plot-configuration tab
 * view models and tracking which one is active from the selected tab index. It derives
 * CanRunStream from the plot configuration tab. Events and property changes from that tab are
 * turned into CanRunStream notifications so the view re-reads it. It also passes through the
 * stream tab's streaming info and applied tags, and shows a success toast on command.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Service;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Plots.TrialSettingsControls;
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using IxdaVik;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration;

namespace Plot_and_Store.ViewModel.MainViewTab.TrialSettings
{
    public class TrialSettingsViewModel : PropertyChangedBase, ITrialSettingsControls
    {
        private StreamSettingsTabViewModel _streamSettingsTabViewModel;
        private PlotConfigurationTabViewModel _plotConfigurationTabViewModel;
        private readonly DelegateCommand _showToastCommand;
        private readonly OverlayViewModel _toastOverlayViewModel;

        public TrialSettingsViewModel(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, StreamingInfoViewModel streamingInfo, ConfigurationOverviewViewModel configurationOverview, TrialSettingsViewModelDependencyFactory dependencyFactory)
        {
            _showToastCommand = new DelegateCommand(ShowToast);
            _toastOverlayViewModel = toastOverlayViewModel;

            // Built before the handlers below are attached, so anything it raises while being
            // constructed does not reach this class.
            PlotConfigTabViewModel = new PlotConfigurationTabViewModel(configurationOverview, overlayViewModel);

            _streamSettingsTabViewModel = new StreamSettingsTabViewModel(streamingInfo, configurationOverview, dependencyFactory);
            // The stream settings tab is active first, matching the default SelectedTabIndex of 0.
            ActiveTabViewModel = _streamSettingsTabViewModel;

            PlotConfigTabViewModel.AllSensorsDeselected += OnSensorsDeselected;
            PlotConfigTabViewModel.PropertyChanged += OnPlotConfigPropertyChanged;
        }


        #region Properties
        public object ActiveTabViewModel
        {
            get => _activeTabViewModel;
            set => SetProperty(ref _activeTabViewModel, value);
        }

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                SetProperty(ref _selectedTabIndex, value);
                // Index 0 shows stream settings and 1 plot configuration; any other index is
                // stored but leaves the active tab unchanged.
                switch (value)
                {
                    case 0:
                        ActiveTabViewModel = _streamSettingsTabViewModel;
                        break;
                    case 1:
                        ActiveTabViewModel = _plotConfigurationTabViewModel;
                        break;
                }
            }
        }

        public PlotConfigurationTabViewModel PlotConfigTabViewModel
        {
            get => _plotConfigurationTabViewModel;
            set => SetProperty(ref _plotConfigurationTabViewModel, value);
        }

        public ICommand ShowToastCommand => _showToastCommand;

        public StreamingInfoViewModel StreamingInfo => _streamSettingsTabViewModel?.StreamingInfo;

        /// <summary>
        /// Indicates whether the stream could be run
        /// </summary>
        public bool CanRunStream
        {
            // True only when AllSensorsSelected is not false, AllChannelsDeselected is false and
            // ConfigurationValidated is true; if either of the first two fails the result is false
            // without reading the validation flag.
            get => PlotConfigTabViewModel.AllSensorsSelected != false && !PlotConfigTabViewModel.AllChannelsDeselected ? PlotConfigTabViewModel.ConfigurationValidated : false;
        }

        #endregion Properties

        #region Private Methods

        private void OnSensorsDeselected(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(CanRunStream));
            RaisePropertyChanged(nameof(PlotConfigurationTabViewModel.AllSensorsSelected));
        }

        private void OnPlotConfigPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) 
        {
            // Channel deselection, sensor list and validation changes all affect CanRunStream;
            // other plot configuration properties are ignored.
            if(e.PropertyName == nameof(PlotConfigurationTabViewModel.AllChannelsDeselected) || e.PropertyName == nameof(PlotConfigurationTabViewModel.PlotSensors))
            {
                RaisePropertyChanged(nameof(CanRunStream));
            }
            else if (e.PropertyName == nameof(PlotConfigurationTabViewModel.ConfigurationValidated))
            {
                RaisePropertyChanged(nameof(CanRunStream));
            }
        }

        /// <summary>
        /// Same collection instance the stream tab passed to its tag manager, so tags applied there
        /// appear here.
        /// </summary>
        public ObservableCollection<TagDto> AppliedTags => _streamSettingsTabViewModel?.AppliedTags;


        private async void ShowToast(object sender)
        {
            // Uses the toast overlay passed to the constructor, not the overlay given to the plot
            // configuration tab.
            await ToastOverlayViewModel.DisplayToast(MessageState.Success, _toastOverlayViewModel, Properties.Resources.TrialSettingsUpdated);
        }

        #endregion Private Methods

        #region Local Variables
        private object _activeTabViewModel;
        private int _selectedTabIndex;
        #endregion
    }
}
