/*
 * Backs the right-click menus for plot event markers. An abstract base holds the commands the menu
 * binds to, plus the enabled flags that gate them, and routes most actions to a shared
 * PlotMarkerManager. The concrete context-menu view model points its target collection at the
 * manager's SelectedMarkers and listens to the manager's PropertyChanged, so the go-to, ungroup,
 * move-to, metrics and edit flags follow the current selection. Each action either changes the
 * targeted markers in place and then raises the manager's refresh callbacks, or raises a manager
 * event for other handlers. CleanUpReference must be called when the menu is discarded, so the
 * manager stops holding the handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Evrelix.Plotter.Events;
using Plotter.Events;
using Plotter.Model;
using Plotter.Models;
using DevExpress.Xpf.Bars;

namespace Plotter.ViewModel.Markers.Menus {
    /// <summary>
    /// Subclasses must assign _targetEventMarkers before the lock, hide, color or apply-to-channels
    /// commands run, because those handlers iterate it with no null check.
    /// </summary>
    public abstract class MarkerMenuViewModelBase : PropertyChangedBase {

        protected readonly PlotMarkerManager _plotMarkerManager;
        private readonly DelegateCommand _deleteMarkersCommand;
        private readonly DelegateCommand _goToCommand;
        private readonly DelegateCommand _ungroupCommand;
        private readonly DelegateCommand _convertToPairCommand;
        private readonly DelegateCommand _lockUnlockCommand;
        private readonly DelegateCommand _hideShowCommand;
        private readonly DelegateCommand _modifyColorCommand;
        private readonly DelegateCommand _applyToChannelsCommand;
        private readonly DelegateCommand _addToMetricsTableCommand;

        /// <summary>
        /// The context menu aliases the manager's SelectedMarkers collection here, so the targets
        /// track selection changes without being reassigned.
        /// </summary>
        protected ObservableCollection<PlotterEventMarker> _targetEventMarkers;
        private EventMarkerTreeNode _treeNode;
        private bool _goToEnabled;
        private bool _ungroupEnabled;
        private bool _convertToPairEnabled;
        private bool _moveToEnabled;
        private bool _addToMetricsTableEnabled;
        private bool _isGroupEmpty;
        private bool _isEditEnabled;

        public abstract MarkersMoveToMenuViewModel GetMoveToMenuViewModel();

        public PlotMarkerManager PlotMarkerManager { get => _plotMarkerManager; }

        /// <summary>
        /// No can-execute predicate is passed to any command, so whether a menu item is usable
        /// depends only on the bool properties the view binds to.
        /// </summary>
        public MarkerMenuViewModelBase(PlotMarkerManager plotMarkerManager) {
            _plotMarkerManager = plotMarkerManager;
            _deleteMarkersCommand = new DelegateCommand(OnDeleteMarkers);
            _goToCommand = new DelegateCommand(OnGoTo);
            _ungroupCommand = new DelegateCommand(OnUngroup);
            _convertToPairCommand = new DelegateCommand(OnConvertToPair);
            _lockUnlockCommand = new DelegateCommand(OnLockUnlock);
            _hideShowCommand = new DelegateCommand(OnHideShow);
            _modifyColorCommand = new DelegateCommand(OnModifyColor);
            _applyToChannelsCommand = new DelegateCommand(OnApplyToChannels);
            _addToMetricsTableCommand = new DelegateCommand(OnAddToMetricsTable);
        }

        /// <summary>
        /// Setting the node also sets IsEditEnabled, so editing is offered exactly when a tree node
        /// is known.
        /// </summary>
        public EventMarkerTreeNode TreeNode { get { return _treeNode; } set { SetProperty(ref _treeNode, value); IsEditEnabled = _treeNode != null; } }
        public bool IsGroupEmpty { get => _isGroupEmpty; set => SetProperty(ref _isGroupEmpty, value); }
        public bool GoToEnabled { get => _goToEnabled; set => SetProperty(ref _goToEnabled, value); }
        public bool UngroupEnabled { get => _ungroupEnabled; set => SetProperty(ref _ungroupEnabled, value); }
        public bool ConvertToPairEnabled { get => _convertToPairEnabled; set => SetProperty(ref _convertToPairEnabled, value); }
        public bool MoveToEnabled { get => _moveToEnabled; set => SetProperty(ref _moveToEnabled, value); }
        public bool AddToMetricsTableEnabled { get => _addToMetricsTableEnabled; set => SetProperty(ref _addToMetricsTableEnabled, value); }
        public bool IsEditEnabled { get => _isEditEnabled; set => SetProperty(ref _isEditEnabled, value); }

        public ICommand DeleteMarkersCommand { get => _deleteMarkersCommand; }
        public ICommand GoToCommand { get => _goToCommand; }
        public ICommand UngroupCommand { get => _ungroupCommand; }
        public ICommand ConvertToPairCommand { get => _convertToPairCommand; }
        public ICommand LockUnlockCommand { get => _lockUnlockCommand; }
        public ICommand HideShowCommand { get => _hideShowCommand; }
        public ICommand ModifyColorCommand { get => _modifyColorCommand; }
        public ICommand ApplyToChannelsCommand { get => _applyToChannelsCommand; }
        public ICommand AddToMetricsTableCommand { get => _addToMetricsTableCommand; }

        protected void OnDeleteMarkers(object obj) {
            // Deletion is handed to the manager with a null argument, and the targeted collection
            // is not consulted here.
            _plotMarkerManager.DeleteMarkers(null);
        }
        protected abstract void OnGoTo(object obj);
        protected abstract void OnUngroup(object obj);
        protected abstract void OnAddToMetricsTable(object obj);
        protected virtual void OnConvertToPair(object obj) { }
        /// <summary>
        /// If any targeted marker is editable, all become locked and deselected; only when every
        /// one is already locked do they all become editable and selected. For example, with two
        /// markers of which one is editable, both end up locked. An empty collection changes
        /// nothing, but the refresh still fires.
        /// </summary>
        protected virtual void OnLockUnlock(object obj) {
            bool newLockState = _targetEventMarkers.Any(m => m.Editable);

            foreach (var m in _targetEventMarkers) {
                if (newLockState) {
                    m.Editable = false;
                    m.IsSelected = false;
                }
                else {
                    m.Editable = true;
                    m.IsSelected = true;
                }
            }

            // The markers were changed in place, so the refresh callback is how listeners learn to
            // redraw.
            _plotMarkerManager.RefreshPlotMarkers?.Invoke(this, new EventArgs());
        }

        protected void OnHideShow(object obj) {
            _plotMarkerManager.PauseMarkerCollectionChanged = true;
            // Hiding wins unless some marker is already hidden. With one hidden marker out of
            // three, all three are shown; with none hidden, all three are hidden.
            bool newHideState = !_targetEventMarkers.Any(m => m.IsHidden);

            foreach (var m in _targetEventMarkers) {
                m.IsHidden = newHideState;
            }
            _plotMarkerManager.PauseMarkerCollectionChanged = false;
            _plotMarkerManager.triggerSelectionRefresh?.Invoke();
        }

        protected void OnModifyColor(object obj) {
            // Only a SolidColorBrush parameter is acted on; any other value, including null,
            // leaves the markers unchanged and the popups open.
            if (!(obj is System.Windows.Media.SolidColorBrush)) {
                return;
            }
            foreach (var m in _targetEventMarkers) {
                // The color is stored as the brush's string form, for example "#FFFF0000" for
                // opaque red.
                m.Color = (obj as System.Windows.Media.SolidColorBrush).ToString();
            }
            _plotMarkerManager.RefreshPlotMarkers?.Invoke(this, new EventArgs());
            PopupMenuManager.CloseAllPopups();
        }

        protected void OnApplyToChannels(object obj) {
            // The whole target collection is forwarded in a single event.
            _plotMarkerManager.ApplyMarkersToChannelsEvent?.Invoke(this, new PlotterEventMarkerEventArgs(_targetEventMarkers));
        }
    }

    public class MarkersContextMenuViewModel : MarkerMenuViewModelBase {

        public MarkersContextMenuViewModel(PlotMarkerManager plotMarkerManager) : base(plotMarkerManager) {
            // This subscription keeps the view model reachable from the manager until
            // CleanUpReference removes it.
            _plotMarkerManager.PropertyChanged += OnPlotMarkerManagerPropertyChanged;

            _targetEventMarkers = _plotMarkerManager.SelectedMarkers;

            // These starting flags are recomputed only when the manager raises a matching property
            // change.
            GoToEnabled = false;
            UngroupEnabled = false;
            MoveToEnabled = true;
            AddToMetricsTableEnabled = false;
            IsGroupEmpty = false;
        }

        public override MarkersMoveToMenuViewModel GetMoveToMenuViewModel() {
            return new MarkersMoveToMenuViewModel(_plotMarkerManager, null);
        }

        protected override void OnGoTo(object obj) {
            // A selected marker takes precedence over a selected pair; if neither is set, nothing
            // is raised.
            if (_plotMarkerManager.SelectedMarker != null) {
                _plotMarkerManager.GoToMarkerEvent?.Invoke(this, new PlotterEventMarkerEventArgs(_plotMarkerManager.SelectedMarker));
            }
            else if (_plotMarkerManager.SelectedPair != null) {
                _plotMarkerManager.GoToPairEvent?.Invoke(this, new PlotterEventMarkerPairEventArgs(_plotMarkerManager.SelectedPair));
            }
        }

        protected override void OnUngroup(object obj) {
            // A selected pair takes precedence over a selected group.
            if (_plotMarkerManager.SelectedPair != null) {
                _plotMarkerManager.UngroupEventMarkerPairEvent?.Invoke(this, new PlotterEventMarkerPairEventArgs(_plotMarkerManager.SelectedPair));
            }
            else if (_plotMarkerManager.SelectedGroup != null) {
                _plotMarkerManager.UngroupEventMarkerGroupEvent?.Invoke(this, new PlotterEventMarkerGroupEventArgs(_plotMarkerManager.SelectedGroup));
            }
        }

        protected override void OnConvertToPair(object obj) {
            // This is true only when every selected node has a Group parent and all share one
            // parent id. Two markers under the same group give true; markers under different
            // groups, or one at top level, give false. The && short-circuits, so the id query
            // never meets a null parent, and an empty selection yields a count of 0 and therefore
            // false.
            var inPreexistingGroup = _plotMarkerManager.SelectedNodes.All(n => n.ParentNode != null && n.ParentNode.NodeType == NodeType.Group)
                && _plotMarkerManager.SelectedNodes.Select(n => n.ParentNode.NodeId).Distinct().Count() == 1;

            Guid? parentGroup = inPreexistingGroup ? _plotMarkerManager.SelectedNodes.First().ParentNode.NodeId : null;

            // The pair is built from the first and last targeted markers, in collection order.
            var args = new PlotterRequestNewEventMarkerPairEventArgs(_targetEventMarkers.First().EventId, _targetEventMarkers.Last().EventId);
            // The new pair's id is read back from args afterwards, so a handler must fill PairGuid
            // during this call.
            _plotMarkerManager.RequestNewEventMarkerPairEvent?.Invoke(this, args);

            if (inPreexistingGroup) {
                // When merging this back into a group it will have been converted to a tree view type node already
                var groupNode = _plotMarkerManager.FindNodeById(parentGroup.Value);

                var pairNode = _plotMarkerManager.FindNodeById(args.PairGuid);

                // The new pair node is moved into the group its members came from.
                _plotMarkerManager.MoveMarkers(groupNode, new HashSet<EventMarkerTreeNode> { pairNode });
            }
        }

        protected override void OnAddToMetricsTable(object obj) {
            _plotMarkerManager.AddToMetricTable();
        }

        private void OnPlotMarkerManagerPropertyChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case nameof(PlotMarkerManager.SelectedMarker):
                case nameof(PlotMarkerManager.SelectedPair):
                case nameof(PlotMarkerManager.SelectedGroup):
                    GoToEnabled = _plotMarkerManager.SelectedMarker != null || _plotMarkerManager.SelectedPair != null;
                    UngroupEnabled = _plotMarkerManager.SelectedPair != null || _plotMarkerManager.SelectedGroup != null;
                    IsGroupEmpty = _plotMarkerManager.SelectedGroup != null && _plotMarkerManager.SelectedGroup.MarkerIds.Count == 0;

                    // The node is looked up in priority order: group, then pair, then marker,
                    // otherwise null. When both a pair and a marker are selected, the pair's node
                    // wins. Setting TreeNode also updates IsEditEnabled.
                    TreeNode = _plotMarkerManager?.SelectedGroup == null ? _plotMarkerManager?.SelectedPair == null ? _plotMarkerManager?.SelectedMarker == null ? null : _plotMarkerManager?.FindNodeById(_plotMarkerManager.SelectedMarker.EventId) : _plotMarkerManager?.FindNodeById(_plotMarkerManager.SelectedPair.EventMarkerPairGuid) : _plotMarkerManager?.FindNodeById(_plotMarkerManager.SelectedGroup.GroupGuid);
                    break;
                case nameof(PlotMarkerManager.MultipleMarkersSelected):
                    AddToMetricsTableEnabled = _plotMarkerManager.MultipleMarkersSelected;
                    break;
                case nameof(PlotMarkerManager.AnyGroupsSelected):
                    // Move-to is disabled whenever any group is part of the selection.
                    MoveToEnabled = !_plotMarkerManager.AnyGroupsSelected;
                    break;
            }
        }
        
        internal void CleanUpReference() {
            _plotMarkerManager.PropertyChanged -= OnPlotMarkerManagerPropertyChanged;
        }
    }
}
