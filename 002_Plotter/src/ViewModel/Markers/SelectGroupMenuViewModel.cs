using System.Linq;
using System.Windows.Data;
using Plotter.Events;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System.Collections.Specialized;
using System;
using Plotter.ViewModel.Markers.Menus;

namespace Plotter.ViewModel.Markers {
    /// <summary>
    /// Menu state that turns a group choice into a tree node; after each RequestGroup it returns to
    /// the default threshold name with no group chosen.
    /// </summary>
    public class SelectGroupMenuViewModel : GroupSelectionBaseViewModel {

        private string _selectedGroupName;
        private static string DEFAULT_GROUP_NAME => Evrelix.Plotter.Properties.Resources.Threshold;

        public SelectGroupMenuViewModel(PlotMarkerManager plotMarkerManager) : base (plotMarkerManager) {
            TopLevelButtonText = Evrelix.Plotter.Properties.Resources.TopLevel;
            _selectedGroupName = DEFAULT_GROUP_NAME;

            // Subscribed for the life of the menu; no matching unsubscribe exists here.
            _plotMarkerManager.EventMarkerTreeNodes.CollectionChanged += TreeNodesCollectionChanged;
        }

        public string SelectedGroupName {
            get { return _selectedGroupName; }
            set { SetProperty(ref _selectedGroupName, value); }
        }

        protected override void OnNewGroup() {
            // use the search bar text instead of the default threshold name
            SelectedGroupName = SearchBarViewModel.SearchText;

            // clear the search bar and reset the list of treenodes
            SearchBarViewModel.ClearSearchCommand.Execute(new object());

            // clear the selected group so the add buttons will make a new group stored
            // with the user text instead of adding to an existing group
            SelectedGroup = null;
        }

        /// <summary>
        /// With no group chosen, the top-level button text stands in as the shown name.
        /// </summary>
        protected override void OnExistingGroup() {
            SelectedGroupName = SelectedGroup?.Name ?? TopLevelButtonText;
        }

        /// <summary>
        /// Rebuilds the groups view from group-type nodes only, so pairs and markers never show as
        /// choices.
        /// </summary>
        private void TreeNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            var groupCollection = _plotMarkerManager.EventMarkerTreeNodes
                .Where((node) => node.NodeType == NodeType.Group)
                .ToList();

            // if this collection doesn't have the selected group anymore, reset the selected group
            if (!groupCollection.Contains(SelectedGroup)) {
                SelectedGroup = null;
            }

            // update the collection view property
            _groupsView = CollectionViewSource.GetDefaultView(groupCollection);
            RaisePropertyChanged(nameof(GroupsView));
        }

        /// <summary>
        /// 'Convert' the SelectedGroupName into a type EventMarkerTreeNode
        /// </summary>
        public EventMarkerTreeNode RequestGroup() {
            EventMarkerTreeNode group;
            // Top level wins over any chosen group and yields null, meaning no parent group.
            if (_isTopLevel) {
                group = null;
            }
            else if (SelectedGroup == null) {
                // No group chosen: ask a handler to create one under SelectedGroupName, then look
                // it up by the Guid the handler wrote into the args.
                PlotterRequestNewEventMarkerGroupEventArgs args =
                    new PlotterRequestNewEventMarkerGroupEventArgs(SelectedGroupName);

                _plotMarkerManager.RequestNewEventMarkerGroupEvent?.Invoke(this, args);
                // If nothing handled the event, the lookup uses whatever GroupGuid the args hold,
                // so the result may be null.
                group = _plotMarkerManager.FindNodeById(args.GroupGuid);
            }
            else {
                group = SelectedGroup;
            }

            // reset the menu back to its default state
            _isTopLevel = false;
            SelectedGroup = null;
            SelectedGroupName = DEFAULT_GROUP_NAME;
            SearchBarViewModel.ClearSearchCommand.Execute(new object());
            return group;
        }
    }
}
