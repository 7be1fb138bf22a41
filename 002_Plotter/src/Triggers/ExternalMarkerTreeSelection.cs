/*
 * A trigger action that copies the selection state of the marker models into a tree view. When
 * invoked, it attaches ExternalSelectionChanged to the manager's externalMarkerTreeSelection
 * event. When that event fires, it clears the tree's selection, walks every node, and selects the
 * rows whose marker is flagged IsSelected. It then passes the collected nodes to the manager.
 */
using System.Linq;
using System.Collections.Generic;
using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;
using Plotter.ViewModel.Markers;
using System.Windows;

namespace Plotter.Triggers
{
    public class ExternalMarkerTreeSelection : TargetedTriggerAction<TreeViewControl>
    {
        protected override void Invoke(object parameter)
        {
            PlotMarkerManager markerManager = Target.DataContext as PlotMarkerManager;
            // The handler is added only when the event has none, so repeated invocations do not
            // stack duplicates; a handler from any other source also prevents this one from being
            // added.
            if (markerManager.externalMarkerTreeSelection == null)
                markerManager.externalMarkerTreeSelection += ExternalSelectionChanged;
        }

        private void ExternalSelectionChanged()
        {
            PlotMarkerManager markerManager = Target.DataContext as PlotMarkerManager;
            if (markerManager.PauseMarkerCollectionChanged)
                return;

            // The pause flag makes the EventMarkerTreeSelection behavior ignore the selection
            // changes caused by UnselectAll and SelectItem below.
            markerManager.PauseMarkerCollectionChanged = true;
            Target.UnselectAll();
            List<EventMarkerTreeNode> selectedNodes = new List<EventMarkerTreeNode>();
            foreach (TreeListNode child in Target.Nodes)
            {
                selectedNodes.AddRange(GetSelectedNodes(child));
            }
            markerManager.PauseMarkerCollectionChanged = false;

            // all nodes are updated. Let the viewmodel refresh the selected node list
            markerManager.UpdateMarkerSelectionProperties(selectedNodes);
        }

        /// <summary>
        /// Collects nodes into one list shared through the recursion. Only Marker nodes are
        /// selected, never pair or group rows. For example, a group with two markers, one of them
        /// IsSelected, yields a one-item list with only that row selected.
        /// </summary>
        List<EventMarkerTreeNode> GetSelectedNodes(TreeListNode node, List<EventMarkerTreeNode> selectedNodes = null)
        {
            if (selectedNodes == null)
                selectedNodes = new List<EventMarkerTreeNode>();

            EventMarkerTreeNode viewNode = node.Content as EventMarkerTreeNode;
            if (viewNode.NodeType == NodeType.Marker)
            {
                if (viewNode.PlotterMarker.IsSelected)
                {
                    selectedNodes.Add(viewNode);
                    this.Target.SelectItem(node);
                }
            }

            if (node.Nodes.Any())
            {
                foreach (var child in node.Nodes)
                {
                    GetSelectedNodes(child, selectedNodes);
                }
            }
            return selectedNodes;
        }
    }
}
