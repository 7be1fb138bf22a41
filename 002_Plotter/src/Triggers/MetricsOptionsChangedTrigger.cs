/*
 * The view model is captured when the table loads, and its SelectedColumnsChanged command is
 * replaced with this behavior's handler.
 */
using Microsoft.Xaml.Behaviors;

using Plotter.View.UserControls.Metrics;
using Plotter.ViewModel.Metrics;

using System.Linq;
using System.Windows;

using IxdaVik.Commands;
using System.Windows.Controls;


// This Behavior is designed to be attached to the 
// MetricsTable and changes the visibility
// of the columns of both tables when a column is selected or deselected.

namespace Plotter.Triggers
{
    public class MetricsOptionsChangedTrigger : Behavior<MetricsTable>
    {
        private MetricsTableViewModel _viewModel;
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += OnAssociatedObjectLoaded;
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnAssociatedObjectLoaded;
            base.OnDetaching();
        }
        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            // The view model is taken from the DataContext at load time. The handler below relies
            // on it, so it works only after Loaded has fired.
            _viewModel = AssociatedObject.DataContext as MetricsTableViewModel;
            // Assigned rather than added, so any command set earlier on the view model is
            // replaced.
            _viewModel.SelectedColumnsChanged = new DelegateCommand(SelectedColumnsChangedCommandHandler);
        }
        public void SelectedColumnsChangedCommandHandler(object param)
        {
            MetricsTableDataGrid table = AssociatedObject.metricsTable;
            DataGrid averages = AssociatedObject.averagesTable;
            // Column i of the view model is paired by position with column i of both grids, so the
            // three column lists must have the same order and length.
            foreach (var (value, i) in _viewModel.Columns.Select((value, i) => (value, i)))
            {
                var metricTableColumn = table.Columns[i];
                // Only Visible and Collapsed columns switch. A column in any other visibility
                // state is left untouched.
                if (!value.IsSelected && metricTableColumn.Visibility == Visibility.Visible)
                {
                    metricTableColumn.Visibility = Visibility.Collapsed;
                    averages.Columns[i].Visibility = Visibility.Collapsed;
                }
                else if (value.IsSelected && metricTableColumn.Visibility == Visibility.Collapsed)
                {
                    metricTableColumn.Visibility = Visibility.Visible;
                    averages.Columns[i].Visibility = Visibility.Visible;
                }
            }
        }
    }
}
