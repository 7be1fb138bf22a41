/*
 * Builds the state of an overlay that adds selected event markers to a metrics table. The
 * constructor turns the tree selection into either a list of pairs or a list of individual
 * markers, ordered by timestamp, and records their names. It then works out which channels all of
 * the underlying markers share and seeds a ChannelSelectionViewModel with them. If no channel is
 * shared, it uses the first marker's channels instead. The add command refreshes the channel
 * selection, raises AddToMetricsTableEvent and then CloseRequested, while the close command only
 * raises CloseRequested.
 */
using Evrelix.Plotter.ViewModel.Annotations;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plotter.Model;
using Plotter.Models;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Controls;
using Plotter.ViewModel.Markers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Plotter.ViewModel.Metrics
{
    public class AddToMetricsTableViewModel : PropertyChangedBase, IOverlayContent
    {
        private ChannelSelectionViewModel _channelSelectionViewModel;
        private List<EventMarkerTreeNode> _selectedNodes;
        private readonly List<string> _selectedNames;
        private readonly bool _onlyPairsSelected;

        public AddToMetricsTableViewModel(IEnumerable<IPlotterComponent> allSensors, IEnumerable<EventMarkerTreeNode> selectedNodes)
        {
            // When every selected node is a pair, the pairs themselves are the measure options,
            // sorted by timestamp.
            if (selectedNodes.All(node => node.NodeType == NodeType.Pair))
            {
                _onlyPairsSelected = true; _selectedNodes = selectedNodes.OrderBy(node => node.TimeStamp).ToList();
            }
            else if (selectedNodes.Count() == 2
                && selectedNodes.All(node => node.ParentNode != null)
                && selectedNodes.First().ParentNode.NodeType == NodeType.Pair
                && selectedNodes.First().ParentNode.NodeId == selectedNodes.Last().ParentNode.NodeId)
            {
                // Two selected markers whose parents have the same NodeId, with the first parent a
                // pair, are treated as a selection of that single pair.
                _onlyPairsSelected = true; _selectedNodes = new List<EventMarkerTreeNode> { selectedNodes.First().ParentNode };
            }
            else
            {
                _onlyPairsSelected = false;
                // A set is used so that an option reached twice is kept once, by the set's
                // equality. Nodes that are neither pairs nor markers are ignored.
                var measureOptions = new HashSet<EventMarkerTreeNode>();
                foreach (var node in selectedNodes)
                {
                    if (node.NodeType == NodeType.Pair) // measure option is a pair is in the set as its children
                    {
                        measureOptions.Add(node.Children.FirstOrDefault());
                        measureOptions.Add(node.Children.LastOrDefault());
                    }
                    else if (node.NodeType == NodeType.Marker) // measure option is an individual as is
                    {
                        measureOptions.Add(node);
                    }
                }
                _selectedNodes = measureOptions.OrderBy(node => node.TimeStamp).ToList();
            }
            // Names follow the same timestamp order as _selectedNodes, so index i in both lists
            // refers to the same option.
            _selectedNames = _selectedNodes.Select(node => node.Name).ToList();

            // A pair contributes the markers of its children and a single marker contributes its
            // own. This query is deferred, so it is enumerated again at each use below.
            var plotterMarkers = _selectedNodes.SelectMany(node =>
                node.NodeType != NodeType.Pair ?
                new[] { node.PlotterMarker } :
                node.Children.Select(child => child.PlotterMarker));

            // Folds the channel lists into their running intersection, e.g. {A,B,C}, {B,C}, {C,D}
            // gives {B,C} and then {C}.
            var intersectChannels = plotterMarkers.Select(marker => marker.Channels.ToList())
                .Aggregate((intersection, next) => new List<Guid>(intersection.Intersect(next)));

            // When no channel is common to all markers, the first marker's channels are
            // preselected so that the selector does not start empty.
            if (intersectChannels.Count == 0)
            {
                intersectChannels.AddRange(plotterMarkers.FirstOrDefault().Channels);
            }

            _channelSelectionViewModel = new ChannelSelectionViewModel(allSensors, false, intersectChannels);

            CloseCommand = new DelegateCommand(OnClose);
            AddCommand = new DelegateCommand(OnAdd);
        }

        public ChannelSelectionViewModel ChannelSelectionViewModel => _channelSelectionViewModel;
        public List<EventMarkerTreeNode> SelectedNodes => _selectedNodes;
        /// <summary>
        /// Handlers of AddToMetricsTableEvent see the list as refreshed by OnAdd just before the
        /// event.
        /// </summary>
        public List<Guid> SelectedChannels => _channelSelectionViewModel.SelectedChannels;
        public List<string> SelectedNames => _selectedNames;
        public bool OnlyPairsSelected => _onlyPairsSelected;

        public ICommand CloseCommand { get; }
        public ICommand AddCommand { get; }

        private void OnClose(object arg)
        {
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
        }

        private void OnAdd(object arg)
        {
            // The refresh comes before the event, so subscribers reading SelectedChannels get the
            // user's current choice.
            _channelSelectionViewModel.UpdateSelectedChannels();
            AddToMetricsTableEvent?.Invoke(this, new EventArgs());
            // The overlay closes only after the add has been announced.
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
        }

        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;
        public event EventHandler<EventArgs> AddToMetricsTableEvent;

        public void Load()
        {

        }
    }
}
