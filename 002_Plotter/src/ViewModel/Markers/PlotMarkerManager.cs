/*
 * Coordinates event-marker selection, editing, deletion and reordering for a plot, and keeps a
 * tree of marker, pair and group nodes in step with the selected sensor channel. Tree views push
 * their selection through UpdateMarkerSelectionProperties, which derives the selected marker, pair
 * and group, fills the Selected* collections, and through the SelectedMarkers change handler
 * toggles the time-adjustment and metrics panels. Marker values and two-marker metrics are read
 * from dataDepot for SelectedChannel, so both dataDepot and MetricsViewModel must be assigned
 * before a channel or a two-marker selection is set. Changes to plots or the marker model leave as
 * events carrying markers, pairs, groups or a flattened tree order; handlers outside this class
 * apply them.
 */
using Evrelix.Plotter.Events;
using Evrelix.Plotter.Interface;
using Evrelix.Plotter.Model;
using Evrelix.Plotter.Properties;
using Evrelix.Plotter.Utility.PlotData;
using Evrelix.Plotter.ViewModel.Controls;
using Evrelix.Plotter.ViewModel.Metrics;
using IxdaVik.Resources;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Overlay;
using Plotter.Events;
using Plotter.Interface;
using Plotter.Model;
using Plotter.Models;
using Plotter.ViewModel.Controls;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.Markers.Menus;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.Utility;
using SciChart.Charting.Visuals.Axes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Plotter.ViewModel.Markers
{
    /// <summary>
    /// Holds the marker tree and all selection state for one plot; its constructor hands this
    /// instance to the context and settings menu view models so they can act on the same selection.
    /// </summary>
    public class PlotMarkerManager : IxdaVik.BaseClasses.PropertyChangedBase
    {
        /// <summary>
        /// Outgoing notifications for the plot and marker model. Those raised in this class use a
        /// null-conditional invoke, so a notification with no subscriber is skipped.
        /// </summary>
        public EventHandler<EventArgs> RefreshPlotMarkers;
        public EventHandler<EventMarkerTreeNodeEventArgs> AddToMetricsTableEvent;
        public EventHandler<PlotterEventMarkerEventArgs> ApplyMarkersToChannelsEvent;
        public EventHandler<PlotterEventMarkerEventArgs> UpdatePlotMarkerTimeStampEvent;
        public EventHandler<PlotterEventMarkerEventArgs> GoToMarkerEvent;
        public EventHandler<PlotterEventMarkerPairEventArgs> GoToPairEvent;
        public EventHandler<PlotterRequestNewEventMarkerPairEventArgs> RequestNewEventMarkerPairEvent;
        public EventHandler<PlotterRequestNewEventMarkerGroupEventArgs> RequestNewEventMarkerGroupEvent;
        public EventHandler<PlotterEventMarkerEventArgs> RemoveEventMarkerEvent;
        public EventHandler<PlotterEventMarkerPairEventArgs> RemoveEventMarkerPairEvent;
        public EventHandler<PlotterEventMarkerGroupEventArgs> RemoveEventMarkerGroupEvent;
        public EventHandler<PlotterEventMarkerPairEventArgs> UngroupEventMarkerPairEvent;
        public EventHandler<PlotterEventMarkerGroupEventArgs> UngroupEventMarkerGroupEvent;
        public EventHandler<PlotterEventMarkerTreeStructureEventArgs> RequestEventMarkerTreeStructureUpdate;

        public MetricsViewModel MetricsViewModel { get; set; }

        public MarkerSearchFilterSortViewModel MarkerSearchFilterSortViewModel { get; set; }

        public MarkersContextMenuViewModel MarkersContextMenuViewModel { get; set; }

        public MarkerSettingsMenuViewModel MarkerSettingsMenuViewModel { get; set; }

        /// <summary>
        /// Set by UpdateMarkerSelectionProperties and read by AddToMetricTable to choose between
        /// sending the pair nodes or the raw selected nodes.
        /// </summary>
        public bool OnlyPairsSelected;

        /// <summary>
        /// Root level of the marker tree; nested pairs and markers hang off each node's Children.
        /// The same collection instance is passed to every MarkerSearchFilterSortViewModel built by
        /// PlotterComponents.
        /// </summary>
        public ObservableCollection<EventMarkerTreeNode> EventMarkerTreeNodes { get; set; } = new ObservableCollection<EventMarkerTreeNode>();
        public ObservableCollection<EventMarkerTreeNode> SelectedNodes { get; set; } = new ObservableCollection<EventMarkerTreeNode>();
        /// <summary>
        /// Every selected marker node's PlotterMarker, in selection order; its count drives the
        /// visibility flags, and its first two entries give the metrics time window.
        /// </summary>
        public ObservableCollection<PlotterEventMarker> SelectedMarkers { get; set; } = new ObservableCollection<PlotterEventMarker>();
        /// <summary>
        /// Pair nodes that are either selected directly or are the parent of a selected marker,
        /// without duplicates.
        /// </summary>
        public ObservableCollection<EventMarkerTreeNode> SelectedPairs { get; set; } = new ObservableCollection<EventMarkerTreeNode>();

        /// <summary>
        /// Only the channels of SelectedSensor whose DisplayChannel is true.
        /// </summary>
        public ObservableCollection<IPlotterChannel> SelectedSensorChannels { get; set; } = new ObservableCollection<IPlotterChannel>();

        /// <summary>
        /// Sample store used by GetEventIndicatorValue and CalculateMetrics to read channel values
        /// at or between marker timestamps.
        /// </summary>
        public PlotDataDepot dataDepot;

        private List<IPlotterComponent> _plotterComponents;
        private PlotterEventMarker _selectedMarker;
        private IPlotterEventMarkerPair _selectedPair;
        private IPlotterEventMarkerGroup _selectedGroup;
        /// <summary>
        /// Upper limit for right-hand timestamp edits; OnEditRightTimeStamp clamps to this value.
        /// </summary>
        private double _postPlotsCollectionTime;
        private bool _metricsVisibility;
        private bool _markerTimeAdjustmentVisibility;
        private bool _multipleMarkersSelected;
        private bool _anyGroupsSelected;
        /// <summary>
        /// While true, the filter view model is told to hold off reacting to marker collection
        /// changes.
        /// </summary>
        private bool _pauseMarkerCollectionChanged = false;

        private IPlotterComponent _selectedSensor;
        private IPlotterChannel _selectedChannel;

        private readonly DelegateCommand _addToMetricsTableCommand;
        private readonly DelegateCommand _editMarkerTimeStampLeftCommand;
        private readonly DelegateCommand _editMarkerTimeStampRightCommand;

        /// <summary>
        /// Step applied by each left or right timestamp edit, in the same units as the marker
        /// TimeStamp.
        /// </summary>
        private readonly double _timeAdjustmentValue = .01;
        #region Public Properties

        public PlotterEventMarker SelectedMarker
        {
            get => _selectedMarker;
            set
            {
                _selectedMarker = value;
                RaisePropertyChanged(nameof(SelectedMarker));
            }
        }

        public IPlotterEventMarkerPair SelectedPair
        {
            get => _selectedPair;
            set
            {
                _selectedPair = value;
                RaisePropertyChanged(nameof(SelectedPair));
            }
        }

        public IPlotterEventMarkerGroup SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged(nameof(SelectedGroup));
            }
        }

        public bool MetricsVisibility
        {
            get => _metricsVisibility;
            set => SetProperty(ref _metricsVisibility, value);
        }

        public bool MarkerTimeAdjustmentVisibility
        {
            get => _markerTimeAdjustmentVisibility;
            set => SetProperty(ref _markerTimeAdjustmentVisibility, value);
        }

        public bool MultipleMarkersSelected
        {
            get => _multipleMarkersSelected;
            set => SetProperty(ref _multipleMarkersSelected, value);
        }

        public bool AnyGroupsSelected
        {
            get => _anyGroupsSelected;
            set => SetProperty(ref _anyGroupsSelected, value);
        }

        /// <summary>
        /// The value is forwarded to whichever MarkerSearchFilterSortViewModel exists at the moment
        /// it is set.
        /// </summary>
        public bool PauseMarkerCollectionChanged
        {
            get => _pauseMarkerCollectionChanged; set
            {
                SetProperty(ref _pauseMarkerCollectionChanged, value);

                if (MarkerSearchFilterSortViewModel != null)
                    MarkerSearchFilterSortViewModel.PauseMarkerCollectionChanged = value;
            }
        }

        public double PostPlotsCollectionTime
        {
            get => _postPlotsCollectionTime;
            set => SetProperty(ref _postPlotsCollectionTime, value);
        }

        /// <summary>
        /// Changing the sensor rebuilds the channel list, selects its first displayed channel, and
        /// recomputes every marker value and the metrics for that channel; a null sensor leaves the
        /// channel list empty and SelectedChannel null.
        /// </summary>
        public IPlotterComponent SelectedSensor
        {
            get => _selectedSensor; 
            set
            {
                SetProperty(ref _selectedSensor, value);
                SelectedSensorChannels.Clear();

                // The null-coalescing fallback lets a null sensor produce an empty list instead of
                // failing.
                foreach (var c in _selectedSensor?.Channels ?? Enumerable.Empty<IPlotterChannel>())
                {
                    if (c.DisplayChannel)
                        SelectedSensorChannels.Add(c);
                }

                // FirstOrDefault gives null when the sensor has no displayed channel, which makes
                // marker values null through GetEventIndicatorValue.
                SelectedChannel = SelectedSensorChannels.FirstOrDefault();
                UpdateEventMarkerValuesAndMetrics();
            }
        }

        /// <summary>
        /// Assigning components replaces the search/filter/sort view model with a new one built
        /// over the shared tree nodes and the new component list.
        /// </summary>
        public List<IPlotterComponent> PlotterComponents
        {
            get => _plotterComponents; 
            set
            {
                _plotterComponents = value;
                MarkerSearchFilterSortViewModel = new MarkerSearchFilterSortViewModel(EventMarkerTreeNodes, value);               
            }
        }

        /// <summary>
        /// Yields null when no KeyConfiguration instance exists.
        /// </summary>
        public IPlotterActionKeyBinding AddEventMarkerKeyBinding =>
            KeyConfiguration.Instance?.PlaceEventMarker();

        public IPlotterActionKeyBinding AddEventMarkerPairBinding =>
            KeyConfiguration.Instance?.PlaceEventMarkerPair();

        /// <summary>
        /// Every assignment, including a repeated one, refreshes marker values and metrics for the
        /// channel.
        /// </summary>
        public IPlotterChannel SelectedChannel
        {
            get => _selectedChannel; 
            set
            {
                SetProperty(ref _selectedChannel, value);
                UpdateEventMarkerValuesAndMetrics();
            }
        }

        public ICommand AddToMetricsTableCommand => _addToMetricsTableCommand;
        public ICommand EditMarkerTimeStampLeftCommand => _editMarkerTimeStampLeftCommand;
        public ICommand EditMarkerTimeStampRightCommand => _editMarkerTimeStampRightCommand;
        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes to SelectedMarkers before any selection arrives so the visibility flags
        /// always reflect its count.
        /// </summary>
        public PlotMarkerManager(OverlayViewModel overlayViewModel)
        {
            //Marker Functionality, Initialize...
            MarkersContextMenuViewModel = new MarkersContextMenuViewModel(this);
            MarkerSettingsMenuViewModel = new MarkerSettingsMenuViewModel(this);

            SelectedMarkers.CollectionChanged += OnSelectedMarkersChanged;

            _editMarkerTimeStampLeftCommand = new DelegateCommand(OnEditLeftTimeStamp);
            _editMarkerTimeStampRightCommand = new DelegateCommand(OnEditRightTimeStamp);

            _addToMetricsTableCommand = new DelegateCommand(OnAddToMetricTable);
        }
        #endregion
        #region UI Actions
        private void OnAddToMetricTable(object obj)
        {
            AddToMetricTable();
        }

        public void AddToMetricTable()
        {
            // When OnlyPairsSelected is true the pair nodes are sent, so a selection of one marker
            // from pair P and one from pair Q adds P and Q as whole pairs instead of the two
            // single markers.
            AddToMetricsTableEvent?.Invoke(this, new EventMarkerTreeNodeEventArgs(OnlyPairsSelected ? SelectedPairs : SelectedNodes));
        }

        /// <summary>
        /// Runs on every Clear and Add; for example, one selected marker shows time adjustment, two
        /// show metrics, and two or more set MultipleMarkersSelected.
        /// </summary>
        private void OnSelectedMarkersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MarkerTimeAdjustmentVisibility = SelectedMarkers.Count == 1;
            MetricsVisibility = SelectedMarkers.Count == 2;
            MultipleMarkersSelected = SelectedMarkers.Count > 1;
        }
        #endregion

        public void PopulateSensorChannelInformation(List<IPlotterComponent> plotterComponents)
        {
            // Keeps only components with at least one displayed channel; the PlotterComponents
            // setter then rebuilds the filter view model from that list.
            PlotterComponents = plotterComponents.Where(comp => comp.Channels.Any(chan => chan.DisplayChannel)).ToList();
        }
        /// <summary>
        /// Moves a marker one step earlier, clamping at zero; for example 0.005 minus 0.01 is below
        /// zero, so the timestamp becomes 0. The plot is then notified, values and metrics are
        /// recomputed, and the filter view model re-sorts.
        /// </summary>
        public void OnEditLeftTimeStamp(object commandParameter)
        {
            if (commandParameter == null)
            {
                return;
            }

            var namedMarker = commandParameter as IPlotterEventMarker;

            if (namedMarker.TimeStamp - _timeAdjustmentValue > 0)
                namedMarker.TimeStamp -= _timeAdjustmentValue;
            else
                namedMarker.TimeStamp = 0;

            UpdatePlotMarkerTimeStampEvent?.Invoke(this, new PlotterEventMarkerEventArgs(namedMarker));

            UpdateEventMarkerValuesAndMetrics();
            MarkerSearchFilterSortViewModel?.sortChanged?.Invoke();
        }

        /// <summary>
        /// Moves a marker one step later, clamping at PostPlotsCollectionTime; with a limit of
        /// 10.0, a marker at 9.995 becomes 10.0 instead of 10.005.
        /// </summary>
        public void OnEditRightTimeStamp(object commandParameter)
        {
            if (commandParameter == null)
            {
                return;
            }

            var marker = commandParameter as IPlotterEventMarker;

            if (marker.TimeStamp + _timeAdjustmentValue < PostPlotsCollectionTime)
                marker.TimeStamp += _timeAdjustmentValue;
            else
                marker.TimeStamp = PostPlotsCollectionTime;

            UpdatePlotMarkerTimeStampEvent?.Invoke(this, new PlotterEventMarkerEventArgs(marker));

            UpdateEventMarkerValuesAndMetrics();
            MarkerSearchFilterSortViewModel?.sortChanged?.Invoke();
        }

        /// <summary>
        /// Depth-first search from the roots, checking each node before its children and returning
        /// the first node whose NodeId matches, or null.
        /// </summary>
        public EventMarkerTreeNode FindNodeById(Guid nodeId)
        {
            return FindNodeByIdRecursive(EventMarkerTreeNodes, nodeId);

            EventMarkerTreeNode FindNodeByIdRecursive(IEnumerable<EventMarkerTreeNode> nodes, Guid g)
            {
                if (nodes == null)
                {
                    return null;
                }

                foreach (var node in nodes)
                {
                    if (node.NodeId == g)
                    {
                        return node;
                    }

                    if (node.Children != null && node.Children.Any())
                    {
                        var foundNode = FindNodeByIdRecursive(node.Children, g);

                        if (foundNode != null)
                        {
                            return foundNode;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Marker and pair lookups share the node search, because each node's id is the id used for
        /// its marker or pair.
        /// </summary>
        public PlotterEventMarker FindMarkerById(Guid markerId)
        {
            return FindNodeById(markerId)?.PlotterMarker;
        }

        public IPlotterEventMarkerPair FindByPairId(Guid pairId)
        {
            return FindNodeById(pairId)?.PlotterMarkerPair;
        }

        /// <summary>
        /// Looks only at the root level, so a marker nested in a pair or group gives null.
        /// </summary>
        public int? FindIndexById(Guid nodeId)
        {
            for (var i = 0; i < EventMarkerTreeNodes.Count; i++)
            {
                var treeNode = EventMarkerTreeNodes[i];

                if (treeNode.NodeId == nodeId)
                {
                    return i;
                }
            }

            return null;
        }
        /// <summary>
        /// Root nodes are removed directly; otherwise the recursive pass searches each node's
        /// children and removes the first match from its parent's Children. Returns false when no
        /// node has the id.
        /// </summary>
        public bool RemoveNodeById(Guid nodeId)
        {
            // First, check if the node is at the root level
            var node = FindNodeById(nodeId);

            if (node != null && EventMarkerTreeNodes.Contains(node))
                return EventMarkerTreeNodes.Remove(node);

            return RemoveNodeByIdRecursive(EventMarkerTreeNodes, nodeId);

            bool RemoveNodeByIdRecursive(IEnumerable<EventMarkerTreeNode> nodes, Guid g)
            {
                if (nodes == null)
                {
                    return false;
                }

                foreach (var treeNode in nodes)
                {
                    if (treeNode.Children != null)
                    {
                        var childNodeToRemove = treeNode.Children.FirstOrDefault(child => child.NodeId == g);

                        if (childNodeToRemove != null)
                        {
                            return treeNode.Children.Remove(childNodeToRemove);
                        }

                        if (RemoveNodeByIdRecursive(treeNode.Children, g))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Walks the whole tree and refreshes the value and unit of every node that carries a
        /// marker, using SelectedChannel; with no channel both become null.
        /// </summary>
        public void SetEventIndicatorsPlotValues()
        {
            void UpdateNodeValuesRecursive(EventMarkerTreeNode node)
            {
                if (node == null)
                {
                    return;
                }

                if (node.PlotterMarker != null)
                {
                    node.MarkerValue = GetEventIndicatorValue(node.PlotterMarker);
                    node.ChannelUnit = SelectedChannel?.Unit;
                }

                if (node.Children != null && node.Children.Any())
                {
                    foreach (var childNode in node.Children)
                    {
                        UpdateNodeValuesRecursive(childNode);
                    }
                }
            }

            foreach (var node in EventMarkerTreeNodes)
                UpdateNodeValuesRecursive(node);
        }

        /// <summary>
        /// Refreshes a single marker node found anywhere in the tree by its id.
        /// </summary>
        public void SetEventIndicatorsPlotValues(Guid markerId)
        {
            var node = FindNodeById(markerId);
           node.MarkerValue = GetEventIndicatorValue(node.PlotterMarker);
            node.ChannelUnit = SelectedChannel?.Unit;
        }

        /// <summary>
        /// Runs only with a channel and exactly two selected markers; the data window spans the two
        /// timestamps in selection order, and the channel's sample rate and unit go to the metrics
        /// view model with it.
        /// </summary>
        public void CalculateMetrics()
        {
            if (SelectedChannel != null)
            {
                if (SelectedMarkers?.Count == 2)
                {
                    var dataWindow = dataDepot.GetValueRangeByTime(SelectedChannel.Guid,
                        SelectedMarkers[0].TimeStamp,
                        SelectedMarkers[1].TimeStamp);

                    MetricsViewModel.CalculateMetrics(SelectedMarkers[0].TimeStamp,
                        SelectedMarkers[1].TimeStamp,
                        dataWindow, SelectedChannel.SampleRate, SelectedChannel.Unit);
                }
            }
        }

        private void UpdateEventMarkerValuesAndMetrics()
        {
            SetEventIndicatorsPlotValues();
            CalculateMetrics();
        }

        /// <summary>
        /// Returns the sample value at the marker's timestamp on the selected channel, or null when
        /// no channel is selected.
        /// </summary>
        public double? GetEventIndicatorValue(PlotterEventMarker eventMarker)
        {
            if (SelectedChannel != null)
            {
               return dataDepot.GetValueByTime(SelectedChannel.Guid, eventMarker.TimeStamp);
            }
            return null;
        }

        /// <summary>
        /// Clears IsSelected on every marker in the tree before applying the new selection, so
        /// markers dropped from the selection no longer show as selected on the plot.
        /// </summary>
        public void TreeViewUpdateEventMarkerSelection(IEnumerable<EventMarkerTreeNode> selectedNodes)
        {
            foreach (var node in EventMarkerTreeNodes)
                UnselectEventMarkers(node);

            UpdateMarkerSelectionProperties(selectedNodes);

            void UnselectEventMarkers(EventMarkerTreeNode node)
            {
                if (node.NodeType == NodeType.Marker)
                {
                    node.PlotterMarker.IsSelected = false;
                }

                if (node.Children.Any())
                {
                    foreach (var child in node.Children)
                    {
                        UnselectEventMarkers(child);
                    }
                }
            }
        }
        /// <summary>
        /// Derives all selection state from one snapshot of the selected nodes; the order of steps
        /// matters because later flags read SelectedPair and the visibility flags updated while
        /// SelectedMarkers is refilled.
        /// </summary>
        public void UpdateMarkerSelectionProperties(IEnumerable<EventMarkerTreeNode> selectedNodes)
        {
            var nodesArray = selectedNodes.ToArray();
            var selectedNodesCount = nodesArray.Length;
            var selectedMarkerNodes = nodesArray.Where(n => n.NodeType == NodeType.Marker).ToArray();
            var selectedPairNodes = nodesArray.Where(n => n.NodeType == NodeType.Pair).ToArray();
            var selectedGroupNodes = nodesArray.Where(n => n.NodeType == NodeType.Group).ToArray();

            // A single marker is the selected marker only when it is the whole selection.
            SelectedMarker = (selectedNodes.Count() == 1 && selectedMarkerNodes.Length == 1) ? selectedMarkerNodes[0].PlotterMarker : null;

            // A pair counts as selected in three shapes: the pair node alone; its two markers,
            // both under the same pair parent; or the pair node plus all of its children. For
            // example, selecting markers a and b of pair P gives P, while selecting a from P and c
            // from Q gives null.
            SelectedPair = selectedNodesCount switch
            {
                1 when selectedPairNodes.Length == 1 => selectedPairNodes[0].PlotterMarkerPair,
                2 when selectedMarkerNodes.Length == 2 && selectedMarkerNodes[0].ParentNode?.NodeType == NodeType.Pair && selectedMarkerNodes[0].ParentNode?.NodeId == selectedMarkerNodes[1].ParentNode?.NodeId => selectedMarkerNodes[0].ParentNode.PlotterMarkerPair,
                3 when selectedPairNodes.Length == 1 && selectedPairNodes[0].Children.All(child => nodesArray.Contains(child)) => selectedPairNodes[0].PlotterMarkerPair,
                _ => null
            };


            // A group is chosen only when exactly one group node is selected and no pair was
            // resolved above.
            SelectedGroup = null;
            if (selectedGroupNodes.Length == 1 && SelectedPair == null)
            {
                //Check that all childrenmarkersplotters are from this group. 
                //iterate up the tree check that they're group nodes, compare their rguid to the group nodes.  

                var selectedGroupNode = selectedGroupNodes[0];
                // Walks up from a node to its nearest group ancestor; a node with no group above
                // it does not match.
                bool MatchGroup(EventMarkerTreeNode node)
                {
                    while (node != null)
                    {
                        if (node.NodeType == NodeType.Group)
                            return node.NodeId == selectedGroupNode.NodeId;
                        
                        node = node.ParentNode;
                    }

                    return false;
                }

                // Every selected marker must sit under the selected group; with no marker nodes
                // selected the group is accepted as is.
                if (!selectedMarkerNodes.Any(marker => !MatchGroup(marker)))
                { 
                    SelectedGroup = selectedGroupNode.PlotterMarkerGroup; 
                }
            }

            AnyGroupsSelected = selectedGroupNodes.Length != 0;
            SelectedNodes.Clear();

            foreach (var node in selectedNodes)
            {
                SelectedNodes.Add(node);
            }

            // Refilling SelectedMarkers fires OnSelectedMarkersChanged for each change, updating
            // the visibility flags before the metrics check below.
            SelectedMarkers.Clear();

            foreach (var node in selectedMarkerNodes)
            {
                // Only editable markers are highlighted on the plot, yet every selected marker is
                // added to SelectedMarkers.
                if (node.PlotterMarker.Editable)
                    node.PlotterMarker.IsSelected = true;
                SelectedMarkers.Add(node.PlotterMarker);
            }

            // Two-marker conversion to a pair is offered only when exactly two markers are
            // selected and neither already belongs to a pair.
            MarkersContextMenuViewModel.ConvertToPairEnabled = (selectedNodes.Count() == 2 && selectedMarkerNodes.Length == 2 && (selectedNodes.First().ParentNode?.NodeType != NodeType.Pair && (selectedNodes.Last().ParentNode?.NodeType != NodeType.Pair)));

            SelectedPairs.Clear();

            // The HashSet merges a pair selected directly with the same pair reached through its
            // selected markers, so each pair appears once.
            var uniqueParents = new HashSet<EventMarkerTreeNode>(selectedPairNodes.Concat(selectedMarkerNodes.Select(n => n.ParentNode).Where(parent => parent?.NodeType == NodeType.Pair)));

            foreach (var node in uniqueParents)
            {
                SelectedPairs.Add(node);
            }


            // True when at least one pair is involved and every selected marker belongs to a pair;
            // selecting marker a of pair P together with a standalone marker m gives false.
            OnlyPairsSelected = SelectedPairs.Any() && selectedMarkerNodes.All(marker => marker.ParentNode?.NodeType == NodeType.Pair);

            // MetricsVisibility is true only for exactly two selected markers, so metrics are
            // recomputed just for that case.
            if (MetricsVisibility)
            {
                CalculateMetrics();
            }
        }

        /// <summary>
        /// With no argument the current selection is deleted; an empty set returns before any
        /// prompt. After confirmation, markers, then pairs, then groups are announced for removal,
        /// each event carrying every item below the deleted nodes.
        /// </summary>
        public void DeleteMarkers(IEnumerable<EventMarkerTreeNode> deleteItems = null)
        {
            if (deleteItems == null)
                deleteItems = SelectedNodes;

            if (!deleteItems.Any())
                return;

            // Nodes are sorted into groups, pairs and singles so each item is listed and removed
            // once, even when both a container and its contents are selected.
            var (groups, pairs, singles) = CategorizeNodes(deleteItems);

            var format = "{0} - {1}";

            //Provide UI Prompt. Depending on the selection, append delete confirm for different options
            IEnumerable<string> DeleteList = new List<string>()
                .Concat(groups.Select(g => string.Format(format, Evrelix.Plotter.Properties.Resources.Group, g.Name)))
                .Concat(pairs.Select(p => string.Format(format, Evrelix.Plotter.Properties.Resources.Pair, p.Name)))
                .Concat(singles.Select(m => string.Format(format, Evrelix.Plotter.Properties.Resources.Marker, m.Name)));

            if (CustomMessageBox.Show(Evrelix.Plotter.Properties.Resources.DeleteEventMarkers, Evrelix.Plotter.Properties.Resources.AreYouSureYouWantToDeleteTheseEventMarkers, MessageBoxButton.YesNo, DeleteList.ToList()) == MessageBoxResult.Yes)
            {
                // Sets ensure a marker reached through several paths, such as a selected pair
                // inside a selected group, is reported only once.
                var markersToRemove = new HashSet<IPlotterEventMarker>();
                var pairsToRemove = new HashSet<IPlotterEventMarkerPair>();
                var groupsToRemove = new HashSet<IPlotterEventMarkerGroup>();

                foreach (var group in singles)
                {
                    markersToRemove.Add(group.PlotterMarker);
                }
                foreach (var pair in pairs)
                {
                    pairsToRemove.Add(pair.PlotterMarkerPair);
                    foreach (var child in pair.Children)
                    {
                        markersToRemove.Add(child.PlotterMarker);
                    }
                }
                // Group children are expanded one level for pairs and their markers; the list is
                // then passed as the removal request for those items.
                foreach (var group in groups)
                {
                    groupsToRemove.Add(group.PlotterMarkerGroup);
                    foreach (var child in group.Children)
                    {
                        if (child.NodeType == NodeType.Pair)
                        {
                            pairsToRemove.Add(child.PlotterMarkerPair);
                            foreach (var item in child.Children)
                            {
                                markersToRemove.Add(item.PlotterMarker);
                            }
                        }
                        else
                        {
                            markersToRemove.Add(child.PlotterMarker);
                        }
                    }
                }

                RemoveEventMarkerEvent?.Invoke(this, new PlotterEventMarkerEventArgs(markersToRemove));
                RemoveEventMarkerPairEvent?.Invoke(this, new PlotterEventMarkerPairEventArgs(pairsToRemove));
                RemoveEventMarkerGroupEvent?.Invoke(this, new PlotterEventMarkerGroupEventArgs(groupsToRemove));

                // Both panels are hidden because the markers they referred to are being removed.
                MetricsVisibility = false;
                MarkerTimeAdjustmentVisibility = false;

                // The new tree order is published as the final step after all removal events have
                // been raised.
                RequestEventMarkerTreeStructureUpdate?.Invoke(this, new PlotterEventMarkerTreeStructureEventArgs(GetTreeStructure()));
            }
        }

        /// <summary>
        /// Reduces a selection to its topmost deletable containers: groups swallow all their
        /// descendants, pairs swallow their direct children, and a lone marker whose parent is a
        /// pair promotes that pair. For example, selecting group G holding pair P, plus marker m of
        /// pair Q outside G, yields groups {G}, pairs {Q} and no singles.
        /// </summary>
        private static (HashSet<EventMarkerTreeNode> groups, HashSet<EventMarkerTreeNode> pairs, HashSet<EventMarkerTreeNode> markers) CategorizeNodes(IEnumerable<EventMarkerTreeNode> nodes)
        {
            //Separate the Groups, 
            //Separate the Pairs - Group Check passed. 
            //Separate the Singles - Group Check Passed - Pair Check Passed
            var deleteList = nodes.ToList();

            //Delete Groups first, since we don't care about the items they contain. 
            var deleteGroups = new HashSet<EventMarkerTreeNode>(deleteList.Where(node => node.NodeType == NodeType.Group));
            // Everything GetAllChildren returns for a deleted group is dropped from the list, so
            // nodes inside it are not deleted a second time.
            var groupsDescendants = deleteGroups.SelectMany(node => node.GetAllChildren()).ToHashSet();
            deleteList.RemoveAll(node => deleteGroups.Contains(node) || groupsDescendants.Contains(node));

            //Delete Pairs next, since we don't care about the singles they may contain
            var deletePairs = new HashSet<EventMarkerTreeNode>(deleteList.Where(node => node.NodeType == NodeType.Pair));
            var pairsChildren = deletePairs.SelectMany(pair => pair.Children).ToHashSet();
            deleteList.RemoveAll(node => deletePairs.Contains(node) || pairsChildren.Contains(node));

            var deleteMarkers = new HashSet<EventMarkerTreeNode>(deleteList.Where(node => node.NodeType == NodeType.Marker));

            // Deleting one marker of a pair deletes the whole pair, so the marker is moved into
            // the pair set; ToList lets deleteMarkers change during the loop.
            foreach (var marker in deleteMarkers.Where(marker => marker.ParentNode?.NodeType == NodeType.Pair && !deletePairs.Contains(marker.ParentNode)).ToList())
            {
                deletePairs.Add(marker.ParentNode); deleteMarkers.Remove(marker);
            }

            return (deleteGroups, deletePairs, deleteMarkers);
            
        }

        /// <summary>
        /// Moves the selection under targetNode, or to the root at dropIndex when targetNode is
        /// null, with dropIndex defaulting to the end. The start and end delegates bracket the tree
        /// change, and the new flattened order is published afterwards.
        /// </summary>
        public void MoveMarkers(EventMarkerTreeNode targetNode, HashSet<EventMarkerTreeNode> selectedNodes = null, int? dropIndex = null)
        {
            markerTreeDataUpdateStart?.Invoke();

            if (selectedNodes == null)
                selectedNodes = SelectedNodes.ToHashSet();

            if (dropIndex == null)
                dropIndex = EventMarkerTreeNodes.Count;

            //If we select a marker who is a child to a pair, we want to move the parent pair instead. Otherwise we will error 
            foreach (var markerInPair in selectedNodes.ToList())
            {
                // A marker inside a pair is swapped for its parent pair so pairs always move as a
                // whole.
                if (markerInPair.NodeType == NodeType.Marker && markerInPair.HasParent && markerInPair.ParentNode.NodeType == NodeType.Pair)
                {
                    selectedNodes.Remove(markerInPair);
                    selectedNodes.Add(markerInPair.ParentNode);
                }
            }


            // Root nodes before the drop point shift the point left once removed. For example,
            // with roots [A,B,C,D], moving A and C to index 3 gives an adjustment of 2, so after
            // removal [B,D] they are inserted at 1 and 2, producing [B,A,C,D].
            int dropIndexAdjustment = 0;
            if (targetNode == null)
            {
                //If the dropIndex DOES not have a parent AND it exists before the drop index, we need to offset the index because if we remove it
                //the other items will shift, meaning the drop in position will shift.
                foreach (var node in selectedNodes)
                {
                    if (node.HasParent)
                        continue;
                    var nodeIndex = EventMarkerTreeNodes.IndexOf(node);

                    if (nodeIndex < dropIndex)
                        dropIndexAdjustment++;
                }

            }
            dropIndex -= dropIndexAdjustment;

            // Nodes leave a group's Children or the root list; the pair substitution above means
            // no node removed here is a pair's child.
            foreach (var nodeToRemove in selectedNodes)
            {
                if (nodeToRemove.HasParent)
                {
                    if (nodeToRemove.ParentNode.NodeType == NodeType.Group)
                        nodeToRemove.ParentNode.Children.Remove(nodeToRemove);
                }
                else
                    EventMarkerTreeNodes.Remove(nodeToRemove);
            }

            //Insert the selected nodes to the target node (or to the tree itself if the target node is null). 
            foreach (var node in selectedNodes)
            {
                node.ParentNode = targetNode;
                if (targetNode == null)
                    EventMarkerTreeNodes.Insert((int)dropIndex++, node);
                else
                    targetNode.Children.Add(node);
            }

            markerTreeDataUpdateEnd?.Invoke();

            RequestEventMarkerTreeStructureUpdate?.Invoke(this, new PlotterEventMarkerTreeStructureEventArgs(this.GetTreeStructure()));
        }

        /// <summary>
        /// Flattens the tree depth-first with children listed before their parent; for group G
        /// holding pair P with markers a and b, followed by a root marker m, the order is a, b, P,
        /// G, m.
        /// </summary>
        public IEnumerable<Guid> GetTreeStructure()
        {
            IEnumerable<Guid> FlattenTree(IEnumerable<EventMarkerTreeNode> tree, List<Guid> flattenedTree = null)
            {
                flattenedTree ??= new List<Guid>();

                foreach (var node in tree)
                {
                    if (node.HasChildren)
                        FlattenTree(node.Children, flattenedTree);
                    flattenedTree.Add(node.NodeId);
                }

                return flattenedTree;
            }

            return FlattenTree(EventMarkerTreeNodes);
        }
        /// <summary>
        /// Lets both menu view models drop what they hold from this manager.
        /// </summary>
        public void CleanUpMarkerMenuReferences()
        {
            MarkersContextMenuViewModel.CleanUpReference();
            MarkerSettingsMenuViewModel.CleanUpReference();
        }

        internal delegate void ExternalMarkerTreeSelection();
        internal ExternalMarkerTreeSelection externalMarkerTreeSelection;

        /// <summary>
        /// Invoked at the start and end of MoveMarkers so a listener can suspend and resume work
        /// while the tree is being rearranged.
        /// </summary>
        internal delegate void MarkerTreeDataUpdateStart();
        internal MarkerTreeDataUpdateStart markerTreeDataUpdateStart;

        internal delegate void MarkerTreeDataUpdateEnd();
        internal MarkerTreeDataUpdateEnd markerTreeDataUpdateEnd;

        internal delegate void TriggerSelectionRefresh();
        internal TriggerSelectionRefresh triggerSelectionRefresh;
    }
}
