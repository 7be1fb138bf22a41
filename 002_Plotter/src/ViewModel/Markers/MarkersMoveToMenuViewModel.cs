/*
 * Drives a menu that moves a fixed set of tree nodes into a group, either a newly requested one or
 * the selected existing one, and then clears the selected group.
 */
using System.Collections.Generic;
using Plotter.Events;
using Evrelix.Plotter.Properties;
using Plotter.ViewModel.Controls;

namespace Plotter.ViewModel.Markers
{
    public class MarkersMoveToMenuViewModel : GroupSelectionBaseViewModel
    {
        private readonly HashSet<EventMarkerTreeNode> _movingNodes;
        /// <summary>
        /// movingNodes defaults to null and is passed unchanged to MoveMarkers.
        /// </summary>
        public MarkersMoveToMenuViewModel(PlotMarkerManager plotMarkerManager, HashSet<EventMarkerTreeNode> movingNodes = null) : base(plotMarkerManager)
        {
            TopLevelButtonText = Resources.MoveToTopLevel;
            _movingNodes = movingNodes;
        }

        protected override void OnNewGroup()
        {
            var arg = new PlotterRequestNewEventMarkerGroupEventArgs(SearchBarViewModel.SearchText);
            // The new group is looked up by the arg's GroupGuid as soon as the event returns, so a
            // handler must set that id during the invocation.
            _plotMarkerManager.RequestNewEventMarkerGroupEvent?.Invoke(this, arg);
            EventMarkerTreeNode selectedNode = _plotMarkerManager.FindNodeById(arg.GroupGuid);
            _plotMarkerManager.MoveMarkers(selectedNode, _movingNodes);
            SelectedGroup = null;
        }

        protected override void OnExistingGroup()
        {
            _plotMarkerManager.MoveMarkers(SelectedGroup, _movingNodes);
            SelectedGroup = null;
        }
    }
}
