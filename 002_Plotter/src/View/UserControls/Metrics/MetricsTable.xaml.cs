/*
 * Keeps a metrics grid and the averages grid beneath it in step. The constructor hands the
 * averages grid to the metrics grid so columns can be mirrored. Cell resizes copy widths across by
 * header, and horizontal scrolling in either grid is copied to the other. Mouse-wheel input on
 * either grid is also turned into horizontal scrolling.
 */
using SciChart.Charting.Common.Extensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Plotter.View.UserControls.Metrics
{
    /// <summary>
    /// Interaction logic for MetricsTable.xaml
    /// </summary>
    public partial class MetricsTable : UserControl
    {
        public MetricsTable()
        {
            InitializeComponent();
            // MetricsTableDataGrid adds, removes and reorders matching columns through this
            // reference, so it must be set before any column changes.
            metricsTable.AveragesTable = averagesTable;

            // The handler is a private method sharing the event's name. It is attached to both
            // grids, and it tells them apart by sender.
            metricsTable.PreviewMouseWheel += new MouseWheelEventHandler(this.PreviewMouseWheel);
            averagesTable.PreviewMouseWheel += new MouseWheelEventHandler(this.PreviewMouseWheel);
        }

        private void DeleteRowsButtonClick(object sender, RoutedEventArgs e)
        {
            var dataContext = DataContext as ViewModel.Metrics.MetricsTableViewModel;
            dataContext.DeleteRows();
        }

        /// <summary>
        /// Copies a cell's new width to the averages column with the same header, so both grids
        /// keep matching widths; cells without a header are skipped.
        /// </summary>
        private void ColumnResized(object sender, SizeChangedEventArgs e)
        {
            var header = (e.Source as DataGridCell).Column.Header;

            if (header is not null)
            {
                var column = averagesTable.Columns.FirstOrDefault(c => c.Header.Equals((e.Source as DataGridCell).Column.Header));
                column.Width = e.NewSize.Width;
            } 
                
        }

        /// <summary>
        /// Whichever grid scrolled, its horizontal offset is applied to the other grid's inner
        /// ScrollViewer.
        /// </summary>
        private void ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (sender == averagesTable)
                metricsTable.FindVisualChild<ScrollViewer>().ScrollToHorizontalOffset(e.HorizontalOffset);
            else
                averagesTable.FindVisualChild<ScrollViewer>().ScrollToHorizontalOffset(e.HorizontalOffset);

        }

        private void PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender == metricsTable)
            {
                ScrollViewer scrollViewer = metricsTable.FindVisualChild<ScrollViewer>();
                // Wheel delta is positive when rolled away from the user, so a delta of 120 lowers
                // the offset by 120 and moves the view left.
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.Delta);
            }

            if (sender == averagesTable)
            {
                ScrollViewer scrollViewer = averagesTable.FindVisualChild<ScrollViewer>();
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.Delta);
            }
        }
    }
}
