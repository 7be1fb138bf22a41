/*
 * Backs an overlay where the user picks the channels to apply already selected event markers to.
 * The constructor builds a channel selection over all sensors and records the markers and their
 * labels. Add first updates the selection's channel list, then raises the close request, then the
 * apply event, so an apply handler reads SelectedChannels and IsGlobalMarkers after that update.
 * Close only raises the close request.
 */
using Plotter.ViewModel.Controls;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plotter.Model;
using Plotter.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Plotter.ViewModel.Markers
{
    public class ApplyMarkersToChannelsViewModel : PropertyChangedBase, IOverlayContent
    {
        private ChannelSelectionViewModel _channelSelectionViewModel;

        private readonly IEnumerable<PlotterEventMarker> _selectedEventMarkers;
        private readonly List<String> _selectedNames;

        public ApplyMarkersToChannelsViewModel(IEnumerable<IPlotterComponent> allSensors, IEnumerable<PlotterEventMarker> selectedMarkers)
        {
            _channelSelectionViewModel = new ChannelSelectionViewModel(allSensors, true, null);
            _selectedEventMarkers = selectedMarkers;
            // Labels are copied once here, so SelectedNames does not follow later label changes.
            _selectedNames = selectedMarkers.Select(marker => marker.Label).ToList();

            CloseCommand = new DelegateCommand(OnClose);
            AddCommand = new DelegateCommand(OnAdd);
        }

        public ChannelSelectionViewModel ChannelSelectionViewModel => _channelSelectionViewModel;

        public IEnumerable<PlotterEventMarker> SelectedEventMarkers => _selectedEventMarkers;
        public List<Guid> SelectedChannels => _channelSelectionViewModel.SelectedChannels;
        public List<string> SelectedNames => _selectedNames;
        /// <summary>
        /// Read live from the selection's SelectAll flag rather than stored.
        /// </summary>
        public bool IsGlobalMarkers => _channelSelectionViewModel.SelectAll;

        #region Commands
        public ICommand CloseCommand { get; }
        public ICommand AddCommand { get; }
        #endregion

        #region Command Methods
        private void OnClose(object arg)
        {
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
        }

        private void OnAdd(object arg)
        {
            // Runs before both events so their listeners read the updated selection.
            _channelSelectionViewModel.UpdateSelectedChannels();
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
            ApplyMarkersToChannelsEvent?.Invoke(this, new EventArgs());
        }
        #endregion

        #region EVENTS
        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;
        public event EventHandler<EventArgs> ApplyMarkersToChannelsEvent;
        #endregion

        public void Load()
        {
        }
    }
}
