/*
 * A trigger action that installs a custom node filter on a tree view whose DataContext is either a
 * PlotMarkerManager (through its MarkerSearchFilterSortViewModel) or a
 * MarkerPairConverterViewModel. On invoke, it links the view model's filterChanged event to a tree
 * refresh and the tree's CustomNodeFilter event to OnFilter. OnFilter decides each node's
 * visibility in a fixed order: hidden markers first and selected channels second, both only for
 * the manager, then a case-insensitive name search. The static helpers recurse through Children,
 * so group and pair rows follow the state of their members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using Microsoft.Xaml.Behaviors;
using Plotter.ViewModel.Markers;

namespace Plotter.Triggers
{
    public class MarkerFilterTrigger : TargetedTriggerAction<TreeViewControl>
    {
        /// <summary>
        /// Set only when the filter is bound to a PlotMarkerManager; it enables the hidden-marker
        /// and channel checks, which only that view model supplies.
        /// </summary>
        private bool _isMarkerManager = false;
        protected override void Invoke(object parameter)
        {
            object viewModel = this.Target.DataContext;
            // Checking filterChanged for null keeps repeated invocations from subscribing twice.
            if (viewModel is PlotMarkerManager && (viewModel as PlotMarkerManager).MarkerSearchFilterSortViewModel != null
                && (viewModel as PlotMarkerManager).MarkerSearchFilterSortViewModel.filterChanged == null)
            {
                (viewModel as PlotMarkerManager).MarkerSearchFilterSortViewModel.filterChanged += OnFilterChanged;
                Target.CustomNodeFilter += OnFilter;
                _isMarkerManager = true;
            }
            else if (viewModel is MarkerPairConverterViewModel && (viewModel as MarkerPairConverterViewModel).filterChanged == null)
            {
                (viewModel as MarkerPairConverterViewModel).filterChanged += OnFilterChanged;
                Target.CustomNodeFilter += OnFilter;
            }
        }

        private void OnFilterChanged()
        {
            // Asks the tree to re-evaluate its nodes, so the new search or filter settings are
            // applied.
            Target.RefreshData();
        }

        private void OnFilter(object sender, TreeViewNodeFilterEventArgs e)
        {
            EventMarkerTreeNode marker = e.Node.Content as EventMarkerTreeNode;
            bool visible = true;

            string lowerCaseSearchString;
            // The search text comes from whichever view model is present; for any other
            // DataContext the method returns without setting Visible or Handled.
            if (Target.DataContext is PlotMarkerManager)
            {
                lowerCaseSearchString = (Target.DataContext as PlotMarkerManager).MarkerSearchFilterSortViewModel.SearchText.ToLower();
            }
            else if (Target.DataContext is MarkerPairConverterViewModel)
            {
                lowerCaseSearchString = (Target.DataContext as MarkerPairConverterViewModel).SearchText.ToLower();
            }
            else return;

            // must be filtering by hidden markers first
            if (_isMarkerManager && !((Target.DataContext as PlotMarkerManager).MarkerSearchFilterSortViewModel.ShowHiddenMarkers == true) && (IsNodeHidden(marker)))
            {
                e.Visible = false;
                e.Handled = true;
                return;
            }

            // filtering by selected channels second. Check marker intersect with selected channels, then independent marker channel branches
            if (_isMarkerManager)
            {
                // A node is hidden when it shares no channel with the channels currently selected
                // in the channel filter.
                List<Guid> selectedChannels = (Target.DataContext as PlotMarkerManager).MarkerSearchFilterSortViewModel.ChannelSelectionViewModel.SelectedChannels;
                if (!DoesNodeHaveSelectedChannels(marker, selectedChannels))
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
            }

            // An empty search shows every node that passed the earlier checks.
            if (lowerCaseSearchString.CompareTo("") == 0)
            {
                e.Visible = true;
                e.Handled = true;
                return;
            }

            if (visible && lowerCaseSearchString.CompareTo("") != 0)
            {
                // For example, the search "temp" matches the marker "Temp1". A group named
                // "Sensors" with children "Temp1" and "Temp2" also matches because every child
                // matches, but it stops matching once a child such as "Pressure" is added.
                if (!DoesNodeMatchSearch(marker, lowerCaseSearchString.ToLower()))
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
            }
            e.Visible = visible;
            e.Handled = true;
        }

        /// <summary>
        /// A marker uses its model's IsHidden. A pair or group counts as hidden when any child is
        /// hidden. A pair without children counts as hidden, while a group without children counts
        /// as visible because Any on an empty set is false.
        /// </summary>
        private static bool IsNodeHidden(EventMarkerTreeNode marker)
        {
            switch (marker.NodeType)
            {
                case NodeType.Marker:
                    return marker.PlotterMarker.IsHidden;
                case NodeType.Pair:
                    if (marker.Children.Any())
                        return marker.Children.Any(child => IsNodeHidden(child));  // is hidden if any of the pair markers are hidden (should always be both anyway)
                    return true; // no children means node is pair header, pair headers are hidden
                case NodeType.Group:
                    return marker.Children.Any(child => IsNodeHidden(child));
                default:
                    return false;
            }
        }

        /// <summary>
        /// A marker passes when its channels and the selected channels share at least one id; for
        /// example, {A, B} against {B} passes. A pair or group passes only when every child passes,
        /// and a childless one always passes. With no channels selected, every marker fails.
        /// </summary>
        private static bool DoesNodeHaveSelectedChannels(EventMarkerTreeNode marker, List<Guid> selectedChannels)
        {
            switch (marker.NodeType)
            {
                case NodeType.Marker:
                    return marker.PlotterMarker.Channels.Intersect(selectedChannels).Any();
                case NodeType.Pair:
                case NodeType.Group:
                    return (!marker.Children.Any() || marker.Children.All(child => DoesNodeHaveSelectedChannels(child, selectedChannels)));
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tests the lowercased name for a substring. A pair or group matches on its own name or
        /// when every child matches; a childless pair or group can match only on its own name.
        /// Unknown node types never match.
        /// </summary>
        private static bool DoesNodeMatchSearch(EventMarkerTreeNode marker, string lowerCaseSearchString)
        {
            switch (marker.NodeType)
            {
                case NodeType.Marker:
                    return marker.Name.ToLower().Contains(lowerCaseSearchString);
                case NodeType.Pair:
                    if (marker.Name.ToLower().Contains(lowerCaseSearchString))
                        return true;
                    return (marker.Children.Any() && marker.Children.All(child => DoesNodeMatchSearch(child, lowerCaseSearchString)));
                case NodeType.Group:
                    if (marker.Name.ToLower().Contains(lowerCaseSearchString))
                        return true;
                    return (marker.Children.Any() && marker.Children.All(child => DoesNodeMatchSearch(child, lowerCaseSearchString)));
                default:
                    return false;
            }
        }
    }
}
