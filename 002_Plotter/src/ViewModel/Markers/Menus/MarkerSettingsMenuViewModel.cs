using Plotter.ViewModel.DropdownMenu;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Plotter.ViewModel.Markers.Menus
{
    /// <summary>
    /// Represents the Settings Menu dropdown menu for a selected marker or marker group.
    /// </summary>
    public class MarkerSettingsMenuViewModel : MarkerMenuViewModelBase
    {

        /// <summary>
        /// Backing field for <see cref="TreeNode"/>
        /// </summary>
        private EventMarkerTreeNode _treeNode;

        /// <summary>
        /// Creates an instance of <see cref="MarkerSettingsMenuViewModel"/>.
        /// </summary>
        public MarkerSettingsMenuViewModel(PlotMarkerManager plotMarkerManager)
            : base(plotMarkerManager)
        {
            ConvertToPairEnabled = false;
            IsEditEnabled = true;
            // The settings menu listens to its own property changes so that assigning TreeNode
            // recomputes which actions are enabled; CleanUpReference removes this handler.
            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Retrieves the <see cref="MarkersMoveToMenuViewModel"/> for the marker menu based on the currently set marker tree node.
        /// </summary>
        /// <returns>A <see cref="MarkersMoveToMenuViewModel"/> with the currently set marker tree node.</returns>
        public override MarkersMoveToMenuViewModel GetMoveToMenuViewModel()
        {
            // The move-to menu always receives a one-element set holding the current node, even
            // when that node is a group.
            return new MarkersMoveToMenuViewModel(_plotMarkerManager, new HashSet<EventMarkerTreeNode> { TreeNode });
        }

        /// <inheritdoc cref="MarkerMenuViewModelBase.OnGoTo(object)"/>
        protected override void OnGoTo(object obj)
        {
            // A null TreeNode or an unhandled node type falls through to default, so the command
            // does nothing.
            switch (TreeNode?.NodeType)
            {
                case NodeType.Marker:
                    _plotMarkerManager.GoToMarkerEvent?.Invoke(this, new(TreeNode.PlotterMarker));
                    break;
                case NodeType.Pair:
                    _plotMarkerManager.GoToPairEvent?.Invoke(this, new(TreeNode.PlotterMarkerPair));
                    break;
                default:
                    break;
            }
        }

        /// <inheritdoc cref="MarkerMenuViewModelBase.OnUngroup(object)"/>
        protected override void OnUngroup(object obj)
        {
            switch (TreeNode?.NodeType)
            {
                case NodeType.Pair:
                    _plotMarkerManager.UngroupEventMarkerPairEvent?.Invoke(this, new(TreeNode.PlotterMarkerPair));
                    break;
                case NodeType.Group:
                    _plotMarkerManager.UngroupEventMarkerGroupEvent?.Invoke(this, new(TreeNode.PlotterMarkerGroup));
                    break;
                default:
                    break;
            }
        }

        /// <inheritdoc cref="MarkerMenuViewModelBase.OnAddToMetricsTable(object)"/>
        protected override void OnAddToMetricsTable(object obj)
        {
            switch (TreeNode?.NodeType)
            {
                case NodeType.Pair:
                    _plotMarkerManager.AddToMetricsTableEvent?.Invoke(this, new(TreeNode));
                    break;
                case NodeType.Group:
                    // For a group, the event is raised with the group's direct children rather
                    // than the group node itself.
                    _plotMarkerManager.AddToMetricsTableEvent?.Invoke(this, new(TreeNode.Children));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cleans up references for the current instance.
        /// Removes any subscriptions to property changes for the current instance.
        /// </summary>
        internal void CleanUpReference()
        {
            PropertyChanged -= OnPropertyChanged;
        }

        /// <summary>
        /// Listens and responds to any changes in the current <see cref="TreeNode"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> for the changes.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only TreeNode changes matter here; this handler also receives every other property
            // change this instance raises.
            if (e.PropertyName == nameof(TreeNode))
            {
                TreeNodeChanged();
            }
        }

        /// <summary>
        /// Perform updates when <see cref="TreeNode"/> is changed.
        /// </summary>
        private void TreeNodeChanged()
        {
            switch (TreeNode?.NodeType)
            {
                case NodeType.Marker:
                    GoToEnabled = true;
                    UngroupEnabled = false;
                    MoveToEnabled = true;
                    AddToMetricsTableEnabled = false;
                    IsGroupEmpty = false;

                    _targetEventMarkers = new ObservableCollection<Plotter.Models.PlotterEventMarker> { TreeNode.PlotterMarker };
                    break;
                case NodeType.Pair:
                    GoToEnabled = true;
                    UngroupEnabled = true;
                    MoveToEnabled = true;
                    AddToMetricsTableEnabled = true;
                    IsGroupEmpty = false;

                    // A pair's two markers are taken as its first and last children, so the pair
                    // is assumed to have at least one child; First throws on an empty Children
                    // collection.
                    _targetEventMarkers = new ObservableCollection<Plotter.Models.PlotterEventMarker> { TreeNode.Children.First().PlotterMarker, TreeNode.Children.Last().PlotterMarker };
                    break;
                case NodeType.Group:

                    GoToEnabled = false;
                    UngroupEnabled = true;
                    MoveToEnabled = false;

                    // Groups collect markers from all descendants, keeping only nodes of type
                    // Marker, so nested groups and pairs contribute the markers inside them.
                    _targetEventMarkers = new ObservableCollection<Plotter.Models.PlotterEventMarker>(TreeNode.GetAllChildren().Where(node => node.NodeType is NodeType.Marker).Select(node => node.PlotterMarker));
                    // At least two markers are needed; for example, a group holding a single
                    // marker cannot be added to the metrics table.
                    AddToMetricsTableEnabled = _targetEventMarkers.Count > 1;
                    // A group with no marker descendants, such as one holding only an empty
                    // subgroup, is flagged as empty.
                    IsGroupEmpty = _targetEventMarkers.Count == 0;
                    break;
                default:
                    break;
            }
        }
    }
}
