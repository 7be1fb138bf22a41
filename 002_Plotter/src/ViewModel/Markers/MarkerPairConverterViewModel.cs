/*
 * Lets the user build marker pairs by moving event marker nodes out of an unselected list into a
 * first and a second selection list, and back again. The add commands receive the view's selected
 * items as an ObservableCollection<object>, take each node out of the unselected list and insert
 * it by timestamp into one selection list, wrapped with a 1-based position. The remove commands
 * reverse this and renumber what is left. After every move the matching count property is raised
 * and the pairing command's can-execute is re-queried, so pairing is enabled only when both lists
 * hold the same non-zero number of markers. Pairing itself only raises RequestMarkerPairs, and the
 * search commands only reset the text or fire filterChanged for a subscriber.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Evrelix.Plotter.Properties;

namespace Plotter.ViewModel.Markers
{
    public class MarkerPairConverterViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Both selection lists are kept in ascending timestamp order with Index values 1..n, and
        /// the two counts must match before pairing is enabled.
        /// </summary>
        public ObservableCollection<IndexMarker> SelectedMarker1 { get; set; } = new();
        public ObservableCollection<IndexMarker> SelectedMarker2 { get; set; } = new();
        /// <summary>
        /// Set in the constructor to the localized pair text followed by one space.
        /// </summary>
        private string _pairName;

        private readonly DelegateCommand _addCommand;
        internal delegate void FilterChanged();
        /// <summary>
        /// Raised by the clear and apply search commands; nothing in this class filters on
        /// SearchText itself.
        /// </summary>
        internal FilterChanged filterChanged;
        private string _searchText = string.Empty;

        public MarkerPairConverterViewModel(IEnumerable<EventMarkerTreeNode> eventMarkers)
        {
            _pairName = Resources.Pair + " ";
            // The initial timestamp order matters because AddSorted binary-searches this list when
            // removed markers come back.
            UnselectedEventMarkers = new ObservableCollection<EventMarkerTreeNode>(eventMarkers.OrderBy(m => m.PlotterMarker.TimeStamp));
            // Only the pairing command has a can-execute predicate; every other command can always
            // run.
            _addCommand = new DelegateCommand(OnAdd, CanAdd);
            AddMarker1Command = new DelegateCommand(OnAddMarker1);
            AddMarker2Command = new DelegateCommand(OnAddMarker2);
            RemoveMarker1Command = new DelegateCommand(OnRemoveMarker1);
            RemoveMarker2Command = new DelegateCommand(OnRemoveMarker2);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ApplySearchCommand = new DelegateCommand(OnApplySearch);
        }

        public string SearchText
        {
            get { return _searchText; }
            // Raises a change notification even when the value is unchanged, and does not refilter
            // by itself.
            set
            {
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        public string PairName
        {
            get => _pairName;
            set => SetProperty(ref _pairName, value);
        }
        
        public ObservableCollection<EventMarkerTreeNode> UnselectedEventMarkers { get; set; }

        /// <summary>
        /// These counts are computed, so a collection change does not notify them; the move
        /// handlers raise them by name.
        /// </summary>
        public int SelectedMarker1Count => SelectedMarker1.Count;

        public int SelectedMarker2Count => SelectedMarker2.Count;

        public ICommand AddCommand => _addCommand;
        public ICommand AddMarker1Command { get; }
        public ICommand AddMarker2Command { get; }
        public ICommand RemoveMarker1Command { get; }
        public ICommand RemoveMarker2Command { get; }
        public ICommand ClearSearchCommand { get; }
        public ICommand ApplySearchCommand { get; }

        /// <summary>
        /// A public delegate field with no event keyword; OnAdd raises it with empty args and does
        /// nothing else.
        /// </summary>
        public EventHandler<EventArgs> RequestMarkerPairs;

        private void OnAdd(object arg)
        {
            RequestMarkerPairs?.Invoke(this, new EventArgs());
        }

        private bool CanAdd(object arg)
        {
            // For example, 3 and 3 enables pairing, 0 and 0 does not, and 3 and 2 does not.
            return SelectedMarker1Count != 0 && SelectedMarker1Count == SelectedMarker2Count;
        }

        private void OnAddMarker1(object arg)
        {
            // A null argument makes this a no-op, including no count or can-execute refresh.
            if (arg == null)
            {
                return;
            }

            // Items are sorted by timestamp before insertion, but AddSorted places each one by
            // binary search regardless of arrival order.
            foreach (var marker in (arg as ObservableCollection<object>).Cast<EventMarkerTreeNode>()
                         .OrderBy(e => e.TimeStamp))
            {
                UnselectedEventMarkers.Remove(marker);
                AddSorted(SelectedMarker1, marker);
            }

            RaisePropertyChanged(nameof(SelectedMarker1Count));
            // Makes the view re-run CanAdd now that the first count has changed.
            _addCommand.InvokeCanExecuteChanged();
        }

        /// <summary>
        /// Same as OnAddMarker1, but for the second selection list.
        /// </summary>
        private void OnAddMarker2(object arg)
        {
            if (arg == null)
            {
                return;
            }

            foreach (var marker in (arg as ObservableCollection<object>).Cast<EventMarkerTreeNode>()
                         .OrderBy(e => e.TimeStamp))
            {
                UnselectedEventMarkers.Remove(marker);
                AddSorted(SelectedMarker2, marker);
            }

            RaisePropertyChanged(nameof(SelectedMarker2Count));
            _addCommand.InvokeCanExecuteChanged();
        }

        private void OnRemoveMarker1(object arg)
        {
            if (arg == null)
            {
                return;
            }

            // Each IndexMarker is removed, and its unwrapped node goes back into the unselected
            // list in timestamp order.
            foreach (var marker in (arg as ObservableCollection<object>).Cast<IndexMarker>().OrderBy(e => e.Marker.TimeStamp))
            {
                SelectedMarker1.Remove(marker);
                AddSorted(UnselectedEventMarkers, marker.Marker);
            }

            // Removal leaves gaps in the numbering, so indexes 1, 2, 3 with the second removed
            // become 1, 2 again.
            for (var i = 0; i < SelectedMarker1.Count; i++) 
                SelectedMarker1[i].Index = i + 1;

            RaisePropertyChanged(nameof(SelectedMarker1Count));
            _addCommand.InvokeCanExecuteChanged();
        }

        private void OnRemoveMarker2(object arg)
        {
            if (arg == null)
            {
                return;
            }

            foreach (var marker in (arg as ObservableCollection<object>).Cast<IndexMarker>().OrderBy(e => e.Marker.TimeStamp))
            {
                SelectedMarker2.Remove(marker);
                AddSorted(UnselectedEventMarkers, marker.Marker);
            }

            for (var i = 0; i < SelectedMarker2.Count; i++)
                SelectedMarker2[i].Index = i + 1;
            
            RaisePropertyChanged(nameof(SelectedMarker2Count));
            _addCommand.InvokeCanExecuteChanged();
        }

        /// <summary>
        /// Skips the insert when a node with the same EventId is already present; equality is by
        /// id, not by reference.
        /// </summary>
        private static void AddSorted(ObservableCollection<EventMarkerTreeNode> markers, EventMarkerTreeNode marker)
        {
            foreach (var m in markers)
            {
                if (m.PlotterMarker.EventId == marker.PlotterMarker.EventId)
                {
                    return;
                }
            }

            var tempMarkerList = new List<EventMarkerTreeNode>(markers);
            var times = tempMarkerList.Select(m => m.PlotterMarker.TimeStamp).ToList();
            // The timestamps must already be ascending; with times 10, 20, 30 and a new 25,
            // BinarySearch returns ~2, which is -3.
            var index = times.BinarySearch(marker.TimeStamp.Value);

            if (index < 0)
            {
                // The complement gives 2, so 25 goes between 20 and 30; an exact match such as 20
                // returns 1 and inserts before the existing entry.
                index = ~index;
            }

            markers.Insert(index, marker);
        }


        /// <summary>
        /// Same id check and binary search as the overload above, but the node is wrapped in an
        /// IndexMarker.
        /// </summary>
        private static void AddSorted(ObservableCollection<IndexMarker> markers, EventMarkerTreeNode marker)
        {
            foreach (var m in markers)
            {
                if (m.Marker.PlotterMarker.EventId == marker.PlotterMarker.EventId)
                {
                    return;
                }
            }

            var tempMarkerList = new List<IndexMarker>(markers);
            var times = tempMarkerList.Select(m => m.Marker.PlotterMarker.TimeStamp).ToList();
            var index = times.BinarySearch(marker.TimeStamp.Value);

            if (index < 0)
            {
                index = ~index;
            }

            markers.Insert(index, new IndexMarker { Marker = marker });

            // An insert shifts every later entry, so the whole list is renumbered from 1.
            for (var i = 0; i < markers.Count; i++)
            {
                markers[i].Index = i + 1;
            }
        }

        private void OnClearSearch(object arg)
        {
            // Clears the text first so the subscriber refilters against an empty search.
            SearchText = string.Empty;
            this.filterChanged?.Invoke();
        }

        private void OnApplySearch(object arg)
        {
            this.filterChanged?.Invoke();
        }
    }
    /// <summary>
    /// Pairs a marker node with its 1-based position in a selection list and notifies on Index
    /// changes so a bound view updates the number.
    /// </summary>
    public class IndexMarker : PropertyChangedBase
    {
        private int _index;
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                RaisePropertyChanged("Index");
            }
        }
        public EventMarkerTreeNode Marker { get; set; }
    }
}
