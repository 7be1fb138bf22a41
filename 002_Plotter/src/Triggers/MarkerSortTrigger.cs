/*
 * Trigger action that applies the marker view model's sort settings to a DevExpress tree view.
 * Invoke subscribes SortChanged to the view model's delegate. Each later sort change maps the sort
 * mode and sort type onto the tree's sort order and sort field, then refreshes the data.
 */
using Plotter.Enums;
using Plotter.ViewModel.Markers;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using Microsoft.Xaml.Behaviors;
using System.Windows;

namespace Plotter.Triggers
{
    public class MarkerSortTrigger : TargetedTriggerAction<TreeViewControl>
    {
        protected override void Invoke(object parameter)
        {
            var markerViewModel = Target.DataContext as PlotMarkerManager;
            if(markerViewModel?.MarkerSearchFilterSortViewModel != null)
            {
                // Subscribes only when the delegate has no subscriber yet, so invoking the trigger
                // again does not add duplicate handlers.
                if (markerViewModel.MarkerSearchFilterSortViewModel.sortChanged == null)
                {
                    markerViewModel.MarkerSearchFilterSortViewModel.sortChanged += new MarkerSearchFilterSortViewModel.SortChanged(SortChanged);
                }
            }
        }
        private void SortChanged()
        {
            // The DataContext is read again at call time, so the sort is applied from whichever
            // manager is current.
            var thisPlotMarkerManager = Target.DataContext as PlotMarkerManager;
            bool? sortMode = thisPlotMarkerManager.MarkerSearchFilterSortViewModel.SortMode;
            MarkerSortType sortType = thisPlotMarkerManager.MarkerSearchFilterSortViewModel.SortType;
            // The nullable mode picks the order: true gives Ascending, false gives None, and null
            // gives Descending.
            switch (sortMode)
            {
                case true:
                    Target.SortOrder = ColumnSortOrder.Ascending;
                    break;
                case false:
                    Target.SortOrder = ColumnSortOrder.None;
                    break;
                default:
                    Target.SortOrder = ColumnSortOrder.Descending;
                    break;
            }
            // With sorting off the field name is left alone. An unlisted sort type also keeps the
            // current field. Hierarchy sorts on the NodeType field.
            if (sortMode != false)
            {
                Target.SortFieldName = sortType switch
                {
                    MarkerSortType.Name => "Name",
                    MarkerSortType.TimeStamp => "TimeStamp",
                    MarkerSortType.Hierarchy => "NodeType",
                    _ => Target.SortFieldName,
                };
            }
            Target.RefreshData();

        }

    }
}
