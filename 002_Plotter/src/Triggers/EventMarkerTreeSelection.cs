/*
 * A behavior on a tree view that keeps a node's descendants in the same selection state as the
 * node and then reports the selected marker nodes to the PlotMarkerManager in the tree's
 * DataContext. It follows the tree's SelectionChanged and DataContextChanged events, and the
 * manager's triggerSelectionRefresh event, which moves its subscription as the DataContext
 * changes. While a cascade runs, both a local flag and the manager's PauseMarkerCollectionChanged
 * are set, so selection events raised by the cascade itself return early. Both flags are cleared
 * before the final list of selected nodes goes to the manager.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using Plotter.ViewModel.Markers;
using System.Windows;
using System.Linq;
using System.ComponentModel;

namespace Plotter.Triggers
{
    public class EventMarkerTreeSelection : Behavior<TreeViewControl>
    {
        /// <summary>
        /// True only while OnSelectionChanged is cascading; any call that arrives during that time
        /// returns without doing anything.
        /// </summary>
        private bool _lockUpdates = false;

        public TreeViewControl TreeView => this.AssociatedObject;

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.SelectionChanged += this.AssociatedObject_SelectionChanged;
            this.AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
            // The DataContext may already be a manager at attach time, so it is subscribed here;
            // later DataContext changes are handled in AssociatedObject_DataContextChanged.
            if (this.AssociatedObject.DataContext is PlotMarkerManager markerManager)
                markerManager.triggerSelectionRefresh += OnTriggerSelectionRefresh;
        }

        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The previous manager is unsubscribed so it can no longer push selection refreshes
            // into this tree.
            if (e.OldValue is PlotMarkerManager oldManager)
                oldManager.triggerSelectionRefresh -= OnTriggerSelectionRefresh;
            if (this.TreeView.DataContext is PlotMarkerManager markerManager)
            {
                // Removes any earlier subscription first, so a repeated DataContext change
                // does not add the handler twice.
                markerManager.triggerSelectionRefresh -= OnTriggerSelectionRefresh;
                markerManager.triggerSelectionRefresh += OnTriggerSelectionRefresh;
            }
        }

        protected override void OnDetaching()
        {

            this.AssociatedObject.SelectionChanged -= this.AssociatedObject_SelectionChanged;
            this.AssociatedObject.DataContextChanged -= this.AssociatedObject_DataContextChanged;
            // Mirrors OnAttached so the manager holds no handler on a detached behavior.
            if (this.AssociatedObject.DataContext is PlotMarkerManager markerManager)
                markerManager.triggerSelectionRefresh -= OnTriggerSelectionRefresh;
            base.OnDetaching();
        }

        private void AssociatedObject_SelectionChanged(object sender, TreeListSelectionChangedEventArgs e)
        {
            this.OnSelectionChanged(e);
        }

        protected virtual void OnSelectionChanged(TreeListSelectionChangedEventArgs e)
        {
            var markerManager = TreeView.DataContext as PlotMarkerManager;
            // PauseMarkerCollectionChanged is also checked and set by ExternalMarkerTreeSelection,
            // so selection changes made while that trigger rebuilds the selection are ignored
            // here.
            if (_lockUpdates || markerManager.PauseMarkerCollectionChanged)
                return;

            _lockUpdates = true; // this locks the function from being called again while the chain of treelist events is still occurring
            markerManager.PauseMarkerCollectionChanged = true;

            // first we need to select all child nodes of the affected node
            switch (e.Action)
            {
                // A newly selected node pulls all of its visible descendants into the selection.
                case System.ComponentModel.CollectionChangeAction.Add:
                    SelectChildRows(e.Node);
                    break;
                // A refresh carries no single node, so the first selected node is used as the root
                // of the cascade.
                case System.ComponentModel.CollectionChangeAction.Refresh:
                    var currentNode = this.TreeView.GetSelectedNodes().FirstOrDefault(node => node != null);
                    SelectChildRows(currentNode);
                    break;
                // A deselected node clears the selection of its whole subtree.
                case System.ComponentModel.CollectionChangeAction.Remove:
                    UnselectChildRows(e.Node);
                    break;
            }

            // Both flags are reset before the manager is notified, so later user selection changes
            // are processed again.
            _lockUpdates = false;
            markerManager.PauseMarkerCollectionChanged = false;

            // all nodes are updated. Let the viewmodel refresh the selected node list
            markerManager.TreeViewUpdateEventMarkerSelection(
                this.TreeView.GetSelectedNodes().Where(node => node != null).Select(viewNode => viewNode.Content as EventMarkerTreeNode)
            );
        }

        /// <summary>
        /// Walks the subtree depth-first, selecting each visible child that is not selected yet. It
        /// recurses into every child, hidden ones included, so visible grandchildren under a hidden
        /// child are still selected. A null or childless node ends the walk.
        /// </summary>
        protected virtual void SelectChildRows(TreeListNode node)
        {
            if (TreeView == null)
                return;
            if (node == null || !node.HasChildren)
                return;
            foreach (TreeListNode childNode in node.Nodes)
            {
                // The selected set is queried again for each child, so nodes selected earlier in
                // this walk are not selected twice.
                if (!this.TreeView.GetSelectedNodes().Contains(childNode) && childNode != null && childNode.IsVisible)
                    this.TreeView.SelectItem(childNode);
                SelectChildRows(childNode);
            }
        }

        /// <summary>
        /// Mirrors SelectChildRows but has no visibility check, so hidden descendants are
        /// unselected as well.
        /// </summary>
        protected virtual void UnselectChildRows(TreeListNode node)
        {
            if (TreeView == null)
                return;
            if (node == null || !node.HasChildren)
                return;
            foreach (TreeListNode childNode in node.Nodes)
            {
                if (this.TreeView.GetSelectedNodes().Contains(childNode))
                    this.TreeView.UnselectItem(childNode);
                UnselectChildRows(childNode);
            }
        }

        /// <summary>
        /// Runs when the manager asks for a refresh. It repeats the cascade from the first selected
        /// node and reports the result, but it does not set the lock flags that OnSelectionChanged
        /// uses.
        /// </summary>
        private void OnTriggerSelectionRefresh()
        {
            var currentNode = this.TreeView.GetSelectedNodes().FirstOrDefault(node => node != null);
            SelectChildRows(currentNode);

            (TreeView.DataContext as PlotMarkerManager).TreeViewUpdateEventMarkerSelection(
                this.TreeView.GetSelectedNodes().Where(node => node != null).Select(viewNode => viewNode.Content as EventMarkerTreeNode)
            );
        }
    }
}
