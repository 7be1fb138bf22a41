/*
 * Keeps the selection state of sensor channels for a channel picker that has a search filter. The
 * constructor drops hidden channels, sets the starting selection, and fills Sensors, which holds
 * every shown sensor, and SensorsView, which holds what the current search leaves visible.
 * Searches rebuild SensorsView from Sensors, sometimes with copied components and channels. So
 * UpdateSelectedChannels must copy each visible channel's IsSelected back to Sensors by Guid
 * before it recomputes the selected Guids, the select-all flags and the summary text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Evrelix.Plotter.Extensions;
using Evrelix.Plotter.Properties;
using Plotter.Model;
using Plotter.Models;

namespace Plotter.ViewModel.Controls
{
    public class ChannelSelectionViewModel : PropertyChangedBase
    {  
        /// <summary>
        /// Raises SearchChanged, which is handled by OnSearchChanged to rebuild SensorsView.
        /// </summary>
        public SearchBarViewModel SearchBarViewModel { get; private set; }
        public ICommand SelectedChannelsChangedCommand { get; }
        public ICommand SelectAllChangedCommand { get; }
        /// <summary>
        /// Filtered view of Sensors; after a search its entries can be copies, so selection edits
        /// here reach Sensors only through UpdateSelectedChannels.
        /// </summary>
        public ObservableCollection<IPlotterComponent> SensorsView { get; private set; }

        /// <summary>
        /// Every sensor that has at least one displayable channel, whatever the search.
        /// </summary>
        public List<IPlotterComponent> Sensors = new();

        private List<Guid> _selectedChannels = new();
        public List<Guid> SelectedChannels
        {
            get { return _selectedChannels; }
            set { SetProperty(ref _selectedChannels, value); }
        }

        private bool _canAdd = true;
        public bool CanAdd
        {
            get { return _canAdd; }
            set { _canAdd = value; RaisePropertyChanged(); }
        }

        private bool _selectAll;
        public bool SelectAll
        {
            get { return _selectAll; }
            set { _selectAll = value; RaisePropertyChanged(); }
        }

        private bool _visibleSelectAll;
        public bool VisibleSelectAll
        {
            get { return _visibleSelectAll; }
            set { _visibleSelectAll = value; RaisePropertyChanged(); }
        }

        private string _selectedChannelsText;
        public string SelectedChannelsText
        {
            get { return _selectedChannelsText; }
            set { SetProperty(ref _selectedChannelsText, value); }
        }

        /// <summary>
        /// Invoked at the end of each UpdateSelectedChannels, after the list, flags and text are
        /// already recomputed.
        /// </summary>
        public EventHandler<EventArgs>? SelectedChannelsChangedEvent;
        /// <summary>
        /// Cast throws if any copied component is not a PlotterComponent.
        /// </summary>
        public ChannelSelectionViewModel(IEnumerable<IPlotterComponent> allSensors, bool selectAll = true, IEnumerable<Guid>? selectedChannelsIds = null)
        {
            var removedSomeSelected = false;
            var sensorComponents = allSensors.DeepCopy();
            foreach (var sensorComp in sensorComponents.Cast<PlotterComponent>())
            {
                // Loops over a snapshot so that removing hidden channels from sensorComp.Channels
                // does not disturb the iteration.
                var channels = sensorComp.Channels.ToList();
                for (int i = 0; i < channels.Count; i++)
                {
                    var channel = channels[i];

                    if (!channel.DisplayChannel)
                    {
                        sensorComp.Channels.Remove(channel);
                        continue;
                    }

                    // Three modes: all selected; selected by membership in selectedChannelsIds;
                    // or, with neither, all cleared and then only the first channel of the first
                    // sensor selected.
                    if (selectAll)
                    {
                        channel.IsSelected = true;
                    }
                    else if (selectedChannelsIds != null)
                    {
                        if (selectedChannelsIds.Contains(channel.Guid))
                        {
                            channel.IsSelected = true;
                        }
                        else
                        {
                            channel.IsSelected = false;
                        }

                    }
                    else
                    {
                        removedSomeSelected = true;
                        channel.IsSelected = false;
                    }
                }

                // Sensors whose channels were all hidden are left out entirely.
                if (sensorComp.Channels.Count > 0)
                {
                    Sensors.Add(sensorComp);
                }
            }

            if (removedSomeSelected)
                Sensors.First().Channels.First().IsSelected = true;

            SensorsView = new(Sensors);

            SearchBarViewModel = new SearchBarViewModel();
            SearchBarViewModel.SearchChanged += OnSearchChanged;

            UpdateSelectedChannels();

            SelectedChannelsChangedCommand = new DelegateCommand(OnSelectedChannelsChanged);
            SelectAllChangedCommand = new DelegateCommand(OnSelectAllChanged);

        }

        /// <summary>
        /// Copies selection from the visible channels back to Sensors by Guid, then derives
        /// everything else from Sensors.
        /// </summary>
        public void UpdateSelectedChannels()
        {
            foreach (var sensor in SensorsView)
            {
                foreach (var channel in sensor.Channels)
                {
                    Sensors.SelectMany(s => s.Channels)
                        .FirstOrDefault(ch => ch.Guid == channel.Guid).IsSelected = channel.IsSelected;
                }
            }

            SelectedChannels = new(Sensors.SelectMany(sensor => sensor.Channels).Where(channel => channel.IsSelected).Select(channel => channel.Guid));
            // SelectAll covers every sensor, while VisibleSelectAll covers only the filtered view;
            // All returns true for an empty view.
            SelectAll = Sensors.SelectMany(sensor => sensor.Channels).All(channel => channel.IsSelected);
            VisibleSelectAll = SensorsView.SelectMany(sensor => sensor.Channels).All(channel => channel.IsSelected);
            // Text rule: all selected gives All, none gives None, one gives that channel's name,
            // otherwise the count, e.g. 3 of 5 selected formats Resources._0Selected with 3.
            if (SelectAll)
            {
                SelectedChannelsText = Resources.All;
            }
            else if (SelectedChannels.Count == 0)
            {
                SelectedChannelsText = Resources.None;
            }
            else if (SelectedChannels.Count == 1)
            {
                SelectedChannelsText = Sensors.SelectMany(sensor => sensor.Channels).FirstOrDefault(channel => channel.Guid == SelectedChannels.FirstOrDefault())?.Name ?? Resources.None;
            }
            else
            {
                SelectedChannelsText = String.Format(Resources._0Selected, SelectedChannels.Count);
            }

            RaisePropertyChanged(nameof(SelectedChannels));
            SelectedChannelsChangedEvent?.Invoke(this, new EventArgs());
        }

        private void OnSelectedChannelsChanged(object? obj)
        {
            UpdateSelectedChannels();
            // Disables adding while nothing is selected.
            CanAdd = SelectedChannels.Count > 0;
        }

        /// <summary>
        /// Toggles the visible channels only: if any visible channel is selected, all visible ones
        /// are cleared (e.g. 2 of 4 selected clears all 4), otherwise all are selected; hidden
        /// channels keep their state.
        /// </summary>
        private void OnSelectAllChanged(object? obj)
        {
            if (SensorsView.SelectMany(sensor => sensor.Channels).Any(channel => channel.IsSelected))
            {
                foreach(var channel in SensorsView.SelectMany(sensor=>sensor.Channels))
                {
                    channel.IsSelected = false;
                }
            }
            else
            {
                foreach (var channel in SensorsView.SelectMany(sensor => sensor.Channels))
                {
                    channel.IsSelected = true;
                }
            }

            // Pushes the toggled visible state back into Sensors and refreshes the text and
            // CanAdd.
            OnSelectedChannelsChanged(obj);
        }

        /// <summary>
        /// Matching is case-insensitive on the lowercased text. A sensor whose name matches is
        /// shown whole. Otherwise only matching channels are shown, as copies, and the sensor is
        /// kept only if some channel matched or the search is empty.
        /// </summary>
        private void OnSearchChanged(object? sender, EventArgs args)
        {
            SensorsView.Clear();
            var searchText = SearchBarViewModel!.SearchText.ToLower();

            foreach (var sensor in Sensors)
            {
                PlotterComponent temp = new PlotterComponent(sensor);

                if (temp.Name.ToLower().Contains(searchText))
                {
                    SensorsView.Add(temp);
                }
                else
                {
                    temp.Channels.Clear();
                    foreach (var channel in sensor.Channels.ToList())
                    {
                        if (searchText.CompareTo("") == 0 || channel.Name.ToLower().Contains(searchText))
                        {
                            temp.Channels.Add(new PlotterChannel(channel));
                        }
                    }

                    if (searchText.CompareTo("") == 0 || temp.Channels.Any())
                    {
                        // The sensor is shown as selected when every channel it keeps is selected.
                        if (temp.Channels.TrueForAll(ch => ch.IsSelected))
                        {
                            temp.IsSelected = true;
                        }
                        temp.AddPropertyChangedHandlerToChannels();
                        SensorsView.Add(temp);
                    }
                }
            }

            // Recomputed here because the visible set changed while the selection did not.
            VisibleSelectAll = SensorsView.SelectMany(sensor => sensor.Channels).All(channel => channel.IsSelected);
        }
    }
}
