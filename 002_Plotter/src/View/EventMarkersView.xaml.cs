/*
 * Code-behind for the event-marker tree. It wires keyboard and drag-and-drop handlers on
 * treeViewControl and sends the resulting actions to the PlotMarkerManager held in DataContext:
 * moving, deleting, refreshing selection and choosing the node for the settings popup. Drag rules
 * are split across three steps: the drag start rejects group nodes, the drag-over step rejects
 * some drop targets, and the drop step computes the destination parent and index. Ctrl+Left and
 * Ctrl+Right anywhere in the main window collapse or expand the whole tree.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Plotter.ViewModel.Markers;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Plotter.View
{
    /// <summary>
    /// Interaction logic for EventMarkersView.xaml
    /// </summary>
    public partial class EventMarkersView : UserControl
    {
        public EventMarkersView()
        {
            InitializeComponent();
            // PreviewKeyDown is a tunnelling event, so Delete reaches this handler before the
            // tree's own KeyDown handling.
            this.treeViewControl.PreviewKeyDown += new KeyEventHandler(TreeViewControl_KeyDown);
            this.treeViewControl.StartRecordDrag += OnStartRecordDrag;
            this.treeViewControl.DragRecordOver += OnDragRecordOver;
            this.treeViewControl.DropRecord += OnDropRecord;
            this.treeViewControl.CompleteRecordDragDrop += OnCompleteRecordDragDrop;
            // Hooks the main window rather than the tree, so the shortcuts work wherever focus is;
            // Application.Current.MainWindow must already exist when this view is constructed.
            Application.Current.MainWindow.PreviewKeyDown += MainWindowKeyDown;
        }

        /// <summary>
        /// Refuses the whole drag if any selected record is a group node, so a mixed selection of
        /// groups and markers cannot be dragged at all.
        /// </summary>
        private void OnStartRecordDrag(object sender, StartRecordDragEventArgs e)
        {
            if (e.Records.Cast<EventMarkerTreeNode>().Any(
                node => node.NodeType == NodeType.Group
            ))
            {
                e.AllowDrag = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sets Effects to None to veto a drop; cases not matched here keep the control's default
        /// effect. Dropping inside a Pair or Marker is refused, so only other node types such as
        /// groups can receive children. Dropping before or after a node that has a parent is
        /// refused, so reordering happens only among top-level nodes.
        /// </summary>
        private void OnDragRecordOver(object sender, DragRecordOverEventArgs e)
        {
            if (e.TargetRecord is EventMarkerTreeNode targetRecord)
            {
                if (e.DropPosition == DropPosition.Inside)
                {
                    if (targetRecord.NodeType == NodeType.Pair || targetRecord.NodeType == NodeType.Marker)
                    {
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                }
                if (e.DropPosition == DropPosition.Before || e.DropPosition == DropPosition.After)
                {
                    if (targetRecord.HasParent)
                    {
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Derives the destination for MoveMarkers. For an Inside drop the target becomes the
        /// parent and the index stays at the top-level count. For Before or After the parent is
        /// null and the index comes from the target's position: a target found at 3 gives 3 for
        /// Before and 4 for After. With no target node, the records are appended at the end.
        /// </summary>
        private void OnDropRecord(object sender, DropRecordEventArgs e)
        {
            var manager = DataContext as PlotMarkerManager;
            var parentRecord = e.DropPosition == DropPosition.Inside ? e.TargetRecord as EventMarkerTreeNode : null;
            var index = manager.EventMarkerTreeNodes.Count;
            if (parentRecord == null && e.TargetRecord is EventMarkerTreeNode targetMarker)
            {
                // Assumes FindIndexById finds the target; a null result throws here.
                var i = manager.FindIndexById(targetMarker.NodeId).Value;
                if (e.DropPosition == DropPosition.Before)
                {
                    index = i;
                }
                else if (e.DropPosition == DropPosition.After)
                {
                    index = i + 1;
                }
            }
#pragma warning disable CS8620 // Argument cannot be used for parameter due to differences in the nullability of reference types.
            // The records come from the drag payload, and the set drops duplicates before they are
            // passed to the manager.
            var droppedRecords = (e.Data.GetData(typeof(RecordDragDropData)) as RecordDragDropData).Records.Cast<EventMarkerTreeNode>().ToHashSet();
#pragma warning restore CS8620 // Argument cannot be used for parameter due to differences in the nullability of reference types.
            // Marks the drop handled so the control's default drop processing is skipped and only
            // the manager rearranges the data.
            e.Handled = true;
            manager.MoveMarkers(parentRecord, droppedRecords, index);
        }

        private void OnCompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
        {
            e.Handled = true;
        }


        private void MainWindowKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Left:
                    // The bitmask test also matches when Shift or Alt is held together with Ctrl.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        this.treeViewControl.CollapseAllNodes();                            // collapse all nodes
                    }
                    break;
                case Key.Right:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        this.treeViewControl.ExpandAllNodes();                              // expand all nodes
                    }
                    break;
            }
        }

        private void TreeViewControl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    // Does nothing when DataContext is not a PlotMarkerManager.
                    if (DataContext is PlotMarkerManager manager) manager.DeleteMarkers(null); // deletes selected markers
                    break;
            }
        }

        /// <summary>
        /// The lock state itself changes through binding; this only asks the manager to refresh the
        /// selection, and does nothing when no refresh callback is set.
        /// </summary>
        private void ToggleMarkerLock(object sender, RoutedEventArgs e)
        {
            var manager = DataContext as PlotMarkerManager;
            manager.triggerSelectionRefresh?.Invoke();
        }

        /// <summary>
        /// Before the popup opens, it takes the row of the grid cell that owns the menu and stores
        /// it in the settings view model, so the menu acts on that node.
        /// </summary>
        void MarkerSettingsPopupOpening(object sender, CancelEventArgs e)
        {
            var markerManager = DataContext as PlotMarkerManager;
            var nodeData = (sender as PopupMenu).DataContext as EditGridCellData;
            var node = nodeData.Row as EventMarkerTreeNode;
            markerManager.MarkerSettingsMenuViewModel.TreeNode = node;
        }
    }
}
