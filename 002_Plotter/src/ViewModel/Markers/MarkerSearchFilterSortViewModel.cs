/*
 * Holds the search, channel, visibility and sort state for the event marker tree and tells
 * subscribers through filterChanged and sortChanged when to refilter or resort. It watches the
 * node collection passed in. Added nodes, together with the children of pairs and groups, get
 * property-change and channel-collection handlers, and removed nodes have those handlers detached.
 * Changes to channel selection, search text, hidden-marker visibility, collection contents, or a
 * marker's label, name or hidden state all end in filterChanged. Label and name changes also fire
 * sortChanged while name sorting is active. While PauseMarkerCollectionChanged is set, collection
 * changes are ignored entirely.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plotter.Enums;
using Plotter.Model;
using Plotter.ViewModel.Controls;

namespace Plotter.ViewModel.Markers
{
    public class MarkerSearchFilterSortViewModel : PropertyChangedBase
    {
        public ChannelSelectionViewModel ChannelSelectionViewModel { get; private set; }
        public SearchBarViewModel SearchBarViewModel { get; private set; }
        /// <summary>
        /// Read through to the search bar, so no change notification for this property is raised
        /// here.
        /// </summary>
        public string SearchText { get { return SearchBarViewModel.SearchText; } }

        public ICommand ClearSearchCommand {get;}
        public ICommand ApplySearchCommand {get;}

        internal delegate void FilterChanged();
        internal FilterChanged filterChanged;
        internal delegate void SortChanged();
        internal SortChanged sortChanged;

        /// <summary>
        /// A public field: while true, both collection handlers return at once, and nodes added in
        /// that time never get handlers attached.
        /// </summary>
        public bool PauseMarkerCollectionChanged = false;

        private readonly ObservableCollection<EventMarkerTreeNode> _EventMarkerTreeNode;
        private bool _showHiddenMarkers = true;
        /// <summary>
        /// Nullable three-state value; the label and name handlers treat null the same as true.
        /// </summary>
        private bool? _sortMode;
        private MarkerSortType _sortType;
        public MarkerSearchFilterSortViewModel(ObservableCollection<EventMarkerTreeNode> EventMarkerTreeNode, IEnumerable<IPlotterComponent> allSensors)
        {
            ChannelSelectionViewModel = new ChannelSelectionViewModel(allSensors, true);
            // Any change to the selected channels forwards straight to filterChanged.
            ChannelSelectionViewModel.SelectedChannelsChangedEvent += (_, _) => this.filterChanged?.Invoke();

            _EventMarkerTreeNode = EventMarkerTreeNode;
            // Starts as false, so label and name edits do not resort until a caller changes
            // SortMode.
            SortMode = false;
            SearchBarViewModel = new SearchBarViewModel
            {

            };
            SearchBarViewModel.SearchChanged += (_, _) => filterChanged?.Invoke();

            // Handlers are attached only as nodes arrive through this event; nodes already in the
            // collection are not walked here.
            _EventMarkerTreeNode.CollectionChanged += EventMarkersCollectionChanged;
        }

        /// <summary>
        /// Attaches or detaches change handlers for added or removed nodes and refreshes the filter.
        /// </summary>
        private void EventMarkersCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (PauseMarkerCollectionChanged) return;

            // Only Add and Remove attach or detach handlers; any other action, such as Reset, only
            // reaches the refilter below.
            if(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    if (item is EventMarkerTreeNode node)
                    {
                        AttachNodeHandling(node);
                    }
                }
            }
            else if(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is EventMarkerTreeNode node)
                    {
                        DetachNodeHandling(node);
                    }
                }
            }

            this.filterChanged?.Invoke();
        }

        /// <summary>
        /// Marker nodes subscribe to the marker and its Channels collection; pair and group nodes
        /// subscribe to their own object and recurse into their children; other node types get
        /// nothing.
        /// </summary>
        void AttachNodeHandling(EventMarkerTreeNode node)
        {
            switch (node.NodeType)
            {
                case NodeType.Marker:
                    node.PlotterMarker.PropertyChanged += HandlePropertyChanged;
                    node.PlotterMarker.Channels.CollectionChanged += CollectionChanged;
                    break;
                case NodeType.Pair:
                    node.PlotterMarkerPair.PropertyChanged += HandlePropertyChanged;
                    foreach (var child in node.Children)
                    {
                        AttachNodeHandling(child);
                    }
                    break;
                case NodeType.Group:
                    node.PlotterMarkerGroup.PropertyChanged += HandlePropertyChanged;
                    foreach (var child in node.Children)
                    {
                        AttachNodeHandling(child);
                    }
                    break;
            }
        }

        /// <summary>
        /// Must mirror AttachNodeHandling case by case, so that each subscription made there is
        /// removed here.
        /// </summary>
        void DetachNodeHandling(EventMarkerTreeNode node)
        {
            switch (node.NodeType)
            {
                case NodeType.Marker:
                    node.PlotterMarker.PropertyChanged -= HandlePropertyChanged;
                    node.PlotterMarker.Channels.CollectionChanged -= CollectionChanged;
                    break;
                case NodeType.Pair:
                    node.PlotterMarkerPair.PropertyChanged -= HandlePropertyChanged;
                    foreach (var child in node.Children)
                    {
                        DetachNodeHandling(child);
                    }
                    break;
                case NodeType.Group:
                    node.PlotterMarkerGroup.PropertyChanged -= HandlePropertyChanged;
                    foreach (var child in node.Children)
                    {
                        DetachNodeHandling(child);
                    }
                    break;
            }
        }

        public bool ShowHiddenMarkers
        {
            get => _showHiddenMarkers;
            set
            {
                // Unlike the sort properties, this setter also triggers a refilter.
                _showHiddenMarkers = value;
                RaisePropertyChanged(nameof(ShowHiddenMarkers));
                filterChanged?.Invoke();
            }
        }

        public bool? SortMode
        {
            get => _sortMode;
            set => SetProperty(ref _sortMode, value);
        }

        public MarkerSortType SortType
        {
            get => _sortType;
            set => SetProperty(ref _sortType, value);
        }
        #region PropertyChangedHandles
        void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPlotterEventMarker.Label):
                    // Label and Name changes resort only when name sort is active and
                    // SortMode is not false; a null SortMode also counts as active.
                    if ((SortType == MarkerSortType.Name) && (SortMode != false))
                    {
                        sortChanged?.Invoke();
                    }
                    filterChanged?.Invoke();
                    break;
                case nameof(IPlotterEventMarker.Name):
                    if ((SortType == MarkerSortType.Name) && (SortMode != false))
                    {
                        sortChanged?.Invoke();
                    }
                    filterChanged?.Invoke();
                    break;
                // Hidden-state changes affect visibility only, so they refilter without resorting.
                case nameof(IPlotterEventMarker.IsHidden):
                    filterChanged?.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Fired by a marker's Channels collection; it refilters, subject to the same pause flag.
        /// </summary>
        void CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (PauseMarkerCollectionChanged) return;
            this.filterChanged.Invoke();
        }
        #endregion
    }
}
