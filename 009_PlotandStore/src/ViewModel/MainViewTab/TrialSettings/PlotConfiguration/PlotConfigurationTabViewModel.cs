/*
 * Keeps a list of plot sensor view models built from the selected sensors and base sensors of a
 * configuration overview view model, and shows it as a configuration tab with select-all,
 * expand-all and validation state. Any change to the sensor list, a sensor or a channel rebuilds
 * the whole list. Each rebuild copies user settings from the previous list, matched by sensor
 * GUID, and then clears and rewrites the plotter bridge's pre-stream plot configuration from every
 * selected option. Bar-graph thresholds and y-axis bounds coming back from the bridge are copied
 * into matching options, which triggers another pre-stream write. PlotSensors is the shared state,
 * and it is cleared and filled through the application dispatcher.
 */
using EldaDex.Events.PlotConfiguration;
using EldaDex.Models;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Model.Configuration;
using Plot_and_Store.Properties;
using Plotter;
using Plotter.Enums;
using Plotter.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration
{
    public class PlotConfigurationTabViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Supplies the sensors, base sensors, sensor-list event and plotter bridge that everything
        /// else here reads or writes.
        /// </summary>
        private ConfigurationOverviewViewModel _configurationViewModel;
        private readonly DelegateCommand _selectAllCommand;
        private readonly DelegateCommand _expandAllCommand;
        private OverlayViewModel _overlayViewModel;
        /// <summary>
        /// Starts true in the constructor and is only recomputed when a plot sensor reports a
        /// change.
        /// </summary>
        private bool _configValidated;
        /// <summary>
        /// Remembers the last value given to the SensorsExpanded setter, so repeated sets can
        /// return early; the getter ignores it.
        /// </summary>
        private bool _sensorsExpanded;
        /// <summary>
        /// Remembers the last value given to the AllSensorsSelected setter, so repeated sets can
        /// return early; the getter recomputes from PlotSensors instead.
        /// </summary>
        private bool? _allSensorsSelected;
        private string _errorMessage;

        public PlotConfigurationTabViewModel(ConfigurationOverviewViewModel configurationViewModel, OverlayViewModel overlayViewModel)
        {
            _configurationViewModel = configurationViewModel;
            _overlayViewModel = overlayViewModel;
            _configValidated = true;

            // Subscription first removes and then adds each handler, so calling it again later
            // never subscribes a handler twice.
            AddEventsToSensors();

            _selectAllCommand = new DelegateCommand(OnSelectAllCheckboxClicked);
            _expandAllCommand = new DelegateCommand(OnExpandAllToggleClicked);

            // Weak subscription to changes of the overview's Sensors property; its handler only
            // refreshes AllChannelsDeselected.
            PropertyChangedEventManager.AddHandler(_configurationViewModel, OnScanComplete, "Sensors");
            _configurationViewModel.PlotterBridge.PlotConfigurationChanged += OnPlotConfigurationChanged;

            // The first build also writes the initial pre-stream configuration to the bridge.
            CreateAllPlotSensors();
        }

        /// <summary>
        /// Consumers bind to this instance; rebuilds clear and refill it rather than replacing it.
        /// </summary>
        public ObservableCollection<PlotSensorViewModel> PlotSensors { get; set; } = new ObservableCollection<PlotSensorViewModel>();

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public bool ConfigurationValidated
        {
            get => _configValidated;
            set => SetProperty(ref _configValidated, value);
        }

        /// <summary>
        ///  This is the highest level select all property in the UI
        /// </summary>
        public bool? AllSensorsSelected
        {
            get
            {
                // The tri-state comes from the live selection, e.g. 3 sensors with 2 selected
                // gives null. An empty list returns true, because 0 equals a count of 0 and that
                // check comes first.
                var selectedCount = PlotSensors.Count(sensor => sensor.IsSelected);

                if (selectedCount == PlotSensors.Count)
                {
                    return true;
                }
                else if (selectedCount == 0)
                {
                    return false;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                RaisePropertyChanged("AllChannelsDeselected");

                // Compares against the last value set, not the computed getter.
                if (_allSensorsSelected == value) return;
                _allSensorsSelected = value;

                // Null (indeterminate) is only recorded; only true or false is pushed to every
                // sensor.
                if (_allSensorsSelected.HasValue)
                {
                    var newValue = _allSensorsSelected.Value;
                    foreach (var sensor in PlotSensors)
                    {
                        if (sensor.IsSelected != newValue)
                        {
                            sensor.IsSelected = newValue;
                        }
                    }
                }

                AllSensorsDeselected?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True when no channel of any option of any sensor is active, which includes an empty
        /// list.
        /// </summary>
        public bool AllChannelsDeselected => !PlotSensors.Any(s => s.Options.Any(o => o.Channels.Any(c => c.IsChannelActive == true)));
        public event EventHandler AllSensorsDeselected;


        public ICommand SelectAllCommand => _selectAllCommand;

        public ICommand ExpandAllCommand => _expandAllCommand;

        public bool SensorsExpanded
        {
            // Reports expanded if any single dropdown is open, or if there are no sensors at all.
            get => PlotSensors.Any(sensor => sensor.IsDropdownVisible) || PlotSensors.Count == 0;
            set
            {
                if (_sensorsExpanded == value) { return; }
                _sensorsExpanded = value;

                // Pushes the value to every sensor dropdown and every option's sub-options; items
                // already at the value are skipped to avoid extra notifications.
                foreach (var sensor in PlotSensors)
                {
                    if (sensor.IsDropdownVisible != _sensorsExpanded)
                    {
                        sensor.IsDropdownVisible = _sensorsExpanded;
                    }

                    foreach (var option in sensor.Options)
                    {
                        if (option.AreSubOptionsVisible != _sensorsExpanded)
                        {
                            option.AreSubOptionsVisible = _sensorsExpanded;
                        }
                    }
                }
                RaisePropertyChanged("SensorsExpanded");
            }
        }
        private void CreateAllPlotSensors()
        {

            // Only selected components are used, sensors first and then base sensors; this order
            // also sets the order of PlotSensors.
            var currentComponents = _configurationViewModel.Sensors.Where(s => s.IsSelected).Cast<AComponentDto>()
          .Concat(_configurationViewModel.BaseSensors.Where(s => s.IsSelected).Cast<AComponentDto>());
            // Old plot sensors and the current components' channels are unhooked before new
            // handlers are attached below, so handlers do not pile up across rebuilds.
            DisposePlotSensorsReferences(PlotSensors, currentComponents);
            // The snapshot has to be taken before clearing, since restoring settings reads the old
            // view models.
            List<PlotSensorViewModel> oldPlotSensors = PlotSensors.ToList();
            // Dispatcher.Invoke blocks until the clear has run, so the following adds always start
            // from an empty collection.
            Application.Current.Dispatcher.Invoke(() => { PlotSensors.Clear(); });

            CreatePlotSensorsFromList(_configurationViewModel.Sensors.Where(s => s.IsSelected));
            CreatePlotSensorsFromList(_configurationViewModel.BaseSensors.Where(s => s.IsSelected));

            // ---- RESTORE USER SETTINGS FROM OLD CONFIG ----
            foreach (var oldSensor in oldPlotSensors)
            {
                // Sensors are matched by GUID only; a sensor no longer selected is dropped, and a
                // newly selected one keeps its defaults.
                var newSensor = PlotSensors.FirstOrDefault(s => s.SensorGuid == oldSensor.SensorGuid);
                if (newSensor != null)
                {
                    newSensor.IsSelected = oldSensor.IsSelected;

                    foreach (var oldOption in oldSensor.Options)
                    {
                        // ToDictionary throws if two channels of one option share an internal
                        // channel name.
                        var oldChannelsDict = oldOption.Channels.ToDictionary(c => c.InternalChannelName);

                        // An option counts as the same when its plot type matches and it shares at
                        // least one internal channel name; the first such option wins.
                        var matchingOption = newSensor.Options
                            .FirstOrDefault(o => o.PlotType == oldOption.PlotType &&
                                                 o.Channels.Where(c => oldChannelsDict.ContainsKey(c.InternalChannelName)).Any());

                        if (matchingOption != null)
                        {
                            matchingOption.IsSelected = oldOption.IsSelected;
                            matchingOption.MinThreshold = oldOption.MinThreshold;
                            matchingOption.MaxThreshold = oldOption.MaxThreshold;
                            matchingOption.IsSingleThresholdMode = oldOption.IsSingleThresholdMode;
                            matchingOption.IsBarThresholdEnabled = oldOption.IsBarThresholdEnabled;
                            matchingOption.YThresholds = oldOption.YThresholds;
                            matchingOption.YAxisMax = oldOption.YAxisMax;
                            foreach (var channel in matchingOption.Channels)
                            {
                                if (oldChannelsDict.TryGetValue(channel.InternalChannelName, out var oldChannel))
                                {
                                    // A channel's old selection is restored only when the channel
                                    // is enabled in both the old and the new option.
                                    if (channel.IsEnabled && oldChannel.IsEnabled)
                                    {
                                        channel.IsSelected = oldChannel.IsSelected;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs after restoring, so the bridge receives the carried-over selections and
            // thresholds rather than the defaults.
            WritePreStreamConfigToBridge();

            RaisePropertyChanged("PlotSensors");
        }
        /// <summary>
        /// Creates plot sensors for the given components and attaches event handlers
        /// to the plot sensors and to the channels of the components.
        /// </summary>
        private void CreatePlotSensorsFromList(IEnumerable<AComponentDto> components)
        {
            // Components is usually a lazy Where query, so it is evaluated again by the second
            // loop.
            foreach (AComponentDto component in components)
            {
                PlotSensorViewModel plotSensor = new(component);
                plotSensor.PropertyChanged += PlotSensor_PropertyChanged;
                // Both the general property change and the configuration change event lead to the
                // same refresh of select-all, validation and expansion state.
                plotSensor.ConfigChangedEvent += PlotSensor_PropertyChanged;
                Application.Current.Dispatcher.Invoke(() => PlotSensors.Add(plotSensor));
            }

            // Channel handlers here cover renaming and activation; DisposePlotSensorsReferences
            // removes them on the next rebuild.
            foreach (AComponentDto component in components)
            {
                foreach (ChannelDto comp in component.Channels)
                {
                    comp.IsActiveChanged += Channel_IsActiveChanged;
                    comp.OnNameChanged += Channel_OnNameChanged;
                }
            }
        }

        /// <summary>
        /// Removes event handlers by providing the relevant plot sensors or components or their channels.
        /// </summary>
        private void DisposePlotSensorsReferences(IEnumerable<PlotSensorViewModel> plotSensors, IEnumerable<AComponentDto> components)
        {
            foreach (var plotSensor in plotSensors)
            {
                plotSensor.PropertyChanged -= PlotSensor_PropertyChanged;
                plotSensor.ConfigChangedEvent -= PlotSensor_PropertyChanged;
            }
            // Components here are the currently selected ones, the same set whose channels get
            // handlers again on rebuild.
            foreach (AComponentDto component in components)
            {
                foreach (ChannelDto comp in component.Channels)
                {
                    comp.IsActiveChanged -= Channel_IsActiveChanged;
                    comp.OnNameChanged -= Channel_OnNameChanged;
                }
            }
        }

        /// <summary>
        /// When a channel is renamed, its name is updated in the plot viewmodels
        /// </summary>
        private void Channel_OnNameChanged(object sender, EventArgs e)
        {
            if (sender is ChannelDto channel)
            {
                foreach (var componentViewModel in PlotSensors)
                {
                    // The channel's display name changes while its internal name stays fixed, so
                    // the internal name finds the matching channel view models across all options
                    // of the sensor.
                    if (channel.SensorGuid == componentViewModel.SensorGuid)
                    {
                        foreach (var graphViewModel in componentViewModel.Options)
                        {
                            foreach (var channelViewModel in graphViewModel.Channels)
                            {
                                if (channel.InternalName == channelViewModel.InternalChannelName)
                                {
                                    channelViewModel.ChannelName = channel.Name;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a full snapshot: the bridge is cleared first, then every selected option of every
        /// sensor is added, whether or not it is enabled.
        /// </summary>
        private void WritePreStreamConfigToBridge()
        {
            // clear all prestream plots
            _configurationViewModel.PlotterBridge.ClearPreStreamPlotConfiguration();

            // send new ones
            foreach (var plotSensor in PlotSensors)
            {
                foreach (var selectedOption in plotSensor.Options)
                {
                    if (selectedOption.IsSelected)
                    {
                        _configurationViewModel.PlotterBridge.AddPrestreamPlotConfiguration(selectedOption);
                    }
                }
            }
        }

        /// <summary>
        /// Raised only for changes of the overview's Sensors property; it refreshes the
        /// all-channels-deselected flag without rebuilding anything.
        /// </summary>
        public void OnScanComplete(object obj, EventArgs e)
        {
            RaisePropertyChanged("AllChannelsDeselected");

        }
        public void OnSelectAllCheckboxClicked(object obj)
        {
            // Selects everything only when nothing is selected; all-selected or partly selected
            // both clear everything, e.g. 2 of 3 selected gives null and then false.
            bool val = AllSensorsSelected == true || AllSensorsSelected == null ? false : true;
            UpdateSensors(val);
            RaisePropertyChanged("AllSensorsSelected");
        }

        public void OnExpandAllToggleClicked(object obj)
        {
            // Reads the computed getter, so one open dropdown counts as expanded and the click
            // collapses everything.
            bool val = !SensorsExpanded;
            SensorsExpanded = val;
            // This loop runs even when the setter above returned early because its backing field
            // already matched, so sensors are always brought to the new state.
            foreach (var sensor in PlotSensors)
            {
                sensor.IsDropdownVisible = val;
                RaisePropertyChanged("IsDropdownVisible");
                foreach (var graphoption in sensor.Options)
                {
                    graphoption.AreSubOptionsVisible = val;
                    RaisePropertyChanged("AreSubOptionsVisible");
                }
            }

            RaisePropertyChanged("SensorsExpanded");

        }

        /// <summary>
        /// Sets every sensor directly, without going through the AllSensorsSelected setter or its
        /// deselection event.
        /// </summary>
        private void UpdateSensors(bool val)
        {

            foreach (var sensor in PlotSensors)
            {
                sensor.IsSelected = val;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Unlike the getter, an empty list maps to false here.
        /// </summary>
        private void UpdateAllSelectedState()
        {
            var selectedCount = PlotSensors.Count(sensor => sensor.IsSelected);

            if (!PlotSensors.Any())
            {
                AllSensorsSelected = false;
                return;
            }
            else
            {
                if (selectedCount == PlotSensors.Count)
                {
                    // Writing through the setter pushes true or false back to every sensor and
                    // raises AllSensorsDeselected whenever the value differs from the last one
                    // set.
                    AllSensorsSelected = true;
                }
                else if (selectedCount == 0)
                {
                    AllSensorsSelected = false;
                }
                else
                {
                    AllSensorsSelected = null;
                }
            }
            RaisePropertyChanged("AllSensorsSelected");
        }

        private void UpdateIsConfigurationValidated()
        {
            // Valid means at least one plot sensor exists and at least one option is enabled,
            // selected and of type LiveTrace.
            bool hasLiveTrace = false;

            foreach (var configSensor in PlotSensors)
            {
                foreach (var configOption in configSensor.Options)
                {
                    if (configOption.IsEnabled && configOption.IsSelected && configOption.PlotType == PlotType.LiveTrace)
                    {
                        hasLiveTrace = true;
                    }
                }
            }

            // Only the flag is reset to valid; ErrorMessage is written only when a check fails.
            ConfigurationValidated = true;
            if (PlotSensors.Count == 0)
            {
                ConfigurationValidated = false;
                ErrorMessage = Resources.AtLeastOneSensorMustBeSelected;
            }
            else if (!hasLiveTrace && PlotSensors.Count > 0)
            {
                ConfigurationValidated = false;
                ErrorMessage = Resources.AtLeastOneLiveTraceMustBeSelected;
            }
            RaisePropertyChanged("ConfigurationValidated");

        }

        /// <summary>
        /// Recomputes the select-all tri-state, validation and expansion state whenever any plot
        /// sensor reports a change.
        /// </summary>
        private void PlotSensor_PropertyChanged(object sender, EventArgs e)
        {
            UpdateAllSelectedState();
            UpdateIsConfigurationValidated();


            RaisePropertyChanged("SensorsExpanded");
        }

        private void Sensors_CollectionChanged(object sender, EventArgs e)
        {
            // Rebuilding comes first, then handlers are attached to any sensors and channels added
            // to the list since the last subscription.
            CreateAllPlotSensors();
            AddEventsToSensors();
        }

        /// <summary>
        /// For any change in any channel in components do the following
        /// </summary>
        private void AddEventsToSensors()
        {
            // Handlers go on all sensors and base sensors, not only selected ones, so selecting a
            // sensor later triggers a rebuild through its IsSelected change.
            _configurationViewModel.SensorListChanged -= Sensors_CollectionChanged;
            _configurationViewModel.SensorListChanged += Sensors_CollectionChanged;
            foreach (var sensor in _configurationViewModel.Sensors)
            {
                sensor.PropertyChanged -= Sensor_PropertyChanged;
                sensor.PropertyChanged += Sensor_PropertyChanged;

                foreach (var channel in sensor.Channels)
                {
                    channel.PropertyChanged -= Channel_PropertyChanged;
                    channel.PropertyChanged += Channel_PropertyChanged;
                }
            }

            foreach (var sensor in _configurationViewModel.BaseSensors) { 
                sensor.PropertyChanged -= Sensor_PropertyChanged;
                sensor.PropertyChanged += Sensor_PropertyChanged;

                foreach (var channel in sensor.Channels)
                {
                    channel.PropertyChanged -= Channel_PropertyChanged;
                    channel.PropertyChanged += Channel_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// When channel changes in any way in configuration recreate plot sensors so referenecs are up to date
        /// </summary>
        private void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any channel rebuilds the entire plot sensor list, relying on
            // the settings restore to keep user choices.
            if (sender is ChannelDto channel)
            {
                CreateAllPlotSensors();
            }
        }

        /// <summary>
        /// Send plot info to visual plotter bridge
        /// Get rid of any plot sensors that don't exist in configuration anymore
        /// </summary>
        private void Sensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored; a selection change also refreshes the select-all
            // tri-state.
            switch (e.PropertyName)
            {
                case "Name":
                case "Channels":
                case "CalibrationName":
                    CreateAllPlotSensors();
                    break;
                case "IsSelected":
                    CreateAllPlotSensors();
                    UpdateAllSelectedState();
                    break;
            }

        }

        /// <summary>
        /// When a channel is added/removed from a component, adjust plot option to be enabled/disabled
        /// </summary>
        private void Channel_IsActiveChanged(object sender, EventArgs e)
        {
            if (sender is ChannelDto channel)
            {
                foreach (var componentViewModel in  PlotSensors)
                {
                    if (channel.SensorGuid == componentViewModel.SensorGuid)
                    {
                        foreach (var plotOption in componentViewModel.Options)
                        {
                            foreach (var channelOption in plotOption.Channels)
                            {
                                if (channel.InternalName == channelOption.InternalChannelName)
                                {
                                    // The channel option's selected and active flags follow the
                                    // channel, but it stays enabled only while its plot option is
                                    // selected, read before that option is updated below.
                                    channelOption.IsSelected = channel.IsActive;
                                    channelOption.IsEnabled = channel.IsActive && plotOption.IsSelected;
                                    channelOption.IsChannelActive = channel.IsActive;

                                }
                            }
                            //If none of the channels are active, then the plot option cannot be enabled
                            if (plotOption.Channels.Any(channel => channel.IsChannelActive))
                            {
                                plotOption.IsEnabled = true;
                                plotOption.IsSelected = true;
                            }
                            else
                            {
                                plotOption.IsEnabled = false;
                                plotOption.IsSelected = false;
                            }

                        }

                    }
                }
            }
            UpdateAllSelectedState();
        }
        private void OnPlotConfigurationChanged(object? sender, PlotConfigurationChangedEventArgs e)
        {
            // Notifications without a configuration or a plot list are ignored.
            if (e.PlotConfiguration == null || e.PlotConfiguration.Plots == null)
            {
                return;
            }

            bool thresholdsUpdated = false;

            foreach (var masterPlot in e.PlotConfiguration.Plots)
            {
                // Only bar-type plots are read back, and only into options of a bar type with the
                // same PlotId, searched across all sensors.
                if (masterPlot.Type == PlotType.BarGraph || masterPlot.Type == PlotType.McBarGraph)
                {
                    foreach (var plotSensor in PlotSensors)
                    {
                        foreach (var option in plotSensor.Options)
                        {
                            if (option.PlotId == masterPlot.PlotId)
                            {
                                if (option.PlotType == PlotType.BarGraph || option.PlotType == PlotType.McBarGraph)
                                {
                                    bool changed = false;

                                    // Compare YThresholds
                                    int? masterThreshCount = masterPlot.YThresholds?.Count;
                                    int? optionThreshCount = option.YThresholds?.Count;

                                    if (masterThreshCount != optionThreshCount)
                                    {
                                        changed = true;
                                    }
                                    else if (masterPlot.YThresholds != null && option.YThresholds != null)
                                    {
                                        for (int i = 0; i < masterPlot.YThresholds.Count; i++)
                                        {
                                            // Values within 0.0001 count as equal, e.g. 8.0
                                            // against 8.00005 differs by 0.00005 and is not a
                                            // change.
                                            if (Math.Abs(masterPlot.YThresholds[i] - option.YThresholds[i]) > 0.0001)
                                            {
                                                changed = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (changed)
                                    {
                                        // One threshold means single mode, with the value stored
                                        // as the maximum; with two or more, the first two become
                                        // minimum and maximum and the rest are ignored; none
                                        // disables bar thresholds.
                                        if (masterPlot.YThresholds != null && masterPlot.YThresholds.Count > 0)
                                        {
                                            option.IsBarThresholdEnabled = true;
                                            if (masterPlot.YThresholds.Count == 1)
                                            {
                                                option.IsSingleThresholdMode = true;
                                                option.MaxThreshold = masterPlot.YThresholds[0];
                                            }
                                            else if (masterPlot.YThresholds.Count >= 2)
                                            {
                                                option.IsSingleThresholdMode = false;
                                                option.MinThreshold = masterPlot.YThresholds[0];
                                                option.MaxThreshold = masterPlot.YThresholds[1];
                                            }
                                        }
                                        else
                                        {
                                            option.IsBarThresholdEnabled = false;
                                        }

                                        thresholdsUpdated = true;
                                    }

                                    // Update YAxisMax
                                    if (masterPlot.YAxisBounds != null && masterPlot.YAxisBounds.Count >= 2)
                                    {
                                        option.YAxisMax = masterPlot.YAxisBounds[1];
                                        thresholdsUpdated = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Pushes the adopted thresholds and axis limits into a fresh pre-stream configuration
            // on the bridge.
            if (thresholdsUpdated)
            {
                WritePreStreamConfigToBridge();
            }
        }
    }
}
