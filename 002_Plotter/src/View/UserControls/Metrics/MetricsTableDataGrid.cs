/*
 * Extends a table data grid so its columns follow a metrics view model and are mirrored in a
 * separate averages grid. An added table column becomes a star-sized text column bound to one
 * entry of each row's Values. It is inserted into both grids ahead of the last column. Removed
 * columns are found and dropped by header label. The reordering event records the dragged column.
 * The display-index override then updates the view model column's Index and the averages column's
 * position, but reverts a drop onto the final position.
 */
using IxdaVik.Enums;
using IxdaVik.MVVM.Table;
using IxdaVik.Resources;
using Plotter.Enums;
using Plotter.Interface;
using Plotter.ViewModel.Metrics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Plotter.View.UserControls.Metrics
{
    public class MetricsTableDataGrid : CustomDataGrid
    {
        /// <summary>
        /// Column the user is dragging, recorded when reordering starts; it lets
        /// OnColumnDisplayIndexChanged tell the drag target from other columns whose index shifts.
        /// </summary>
        private DataGridColumn _reorderingColumn;
        /// <summary>
        /// True while the dragged column is being moved back, so the display-index change that move
        /// raises is ignored.
        /// </summary>
        private bool _cancelReordering;

        public MetricsTableDataGrid() : base()
        {
            base.ColumnReordering += this.OnColumnReordering;
        }   
        
        /// <summary>
        /// Grid whose columns mirror this one; ColumnsChanged and reordering both dereference it,
        /// so it must be set first.
        /// </summary>
        public static readonly DependencyProperty AveragesTableProperty = DependencyProperty.Register(
            nameof(AveragesTable),
            typeof(DataGrid),
            typeof(MetricsTableDataGrid),
            new PropertyMetadata(null)
        );

        public DataGrid AveragesTable
        {
            get { return (DataGrid)GetValue(AveragesTableProperty); }
            set { SetValue(AveragesTableProperty, value); }
        }

        /// <summary>
        /// Base header style for sensor columns; by default it is an empty header style.
        /// </summary>
        public static readonly DependencyProperty SensorColumnHeaderStyleProperty = DependencyProperty.Register(
            nameof(SensorColumnHeaderStyle),
            typeof(Style),
            typeof(MetricsTableDataGrid),
            new PropertyMetadata(new Style(typeof(DataGridColumnHeader)))
        );

        public Style SensorColumnHeaderStyle
        {
            get { return (Style)GetValue(SensorColumnHeaderStyleProperty); }
            set { SetValue(SensorColumnHeaderStyleProperty, value); }
        }

        public static readonly DependencyProperty ChannelColumnHeaderStyleProperty = DependencyProperty.Register(
            nameof(ChannelColumnHeaderStyle),
            typeof(Style),
            typeof(MetricsTableDataGrid),
            new PropertyMetadata(new Style(typeof(DataGridColumnHeader)))
        );

        public Style ChannelColumnHeaderStyle
        {
            get { return (Style)GetValue(ChannelColumnHeaderStyleProperty); }
            set { SetValue(ChannelColumnHeaderStyleProperty, value); }
        }

        private void OnColumnReordering(object sender, DataGridColumnReorderingEventArgs e)
        {
            _reorderingColumn = e.Column;
            _cancelReordering = false;
        }

        protected override void OnColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
        {
            if (_cancelReordering && _reorderingColumn == e.Column)
                return;

            if (DataContext is MetricsTableViewModel)
            { 
                var viewModel = DataContext as MetricsTableViewModel;
                
                // The last display index is reserved, so a drop there is reverted using the stored
                // Index of the view model column with the same label. Example: with 6 columns, a
                // drop at index 5 sends the column back to its old Index.
                if (e.Column.DisplayIndex == (Columns.Count - 1) && _reorderingColumn == e.Column)
                {
                    _cancelReordering = true;
                    var old = viewModel.Columns.FirstOrDefault(c => c.Label.Equals(e.Column.Header));
                    e.Column.DisplayIndex = old.Index;
                    _cancelReordering = false;
                    return;
                }
                    

                // Headers with no matching view model column are left alone.
                var tableColumn = viewModel.Columns.FirstOrDefault(c => c.Label.Equals(e.Column.Header));
                if (tableColumn == null)
                    return;
                var column = AveragesTable.Columns.FirstOrDefault(c => c.Header.Equals(e.Column.Header));

                // Stores the new position in the view model and moves the averages column with the
                // same header to the same index, keeping the grids aligned.
                tableColumn.Index = e.Column.DisplayIndex;
                column.DisplayIndex = e.Column.DisplayIndex;
            }
        }

        /// <summary>
        /// Add inserts matching columns into both grids; Remove removes them by header label.
        /// </summary>
        protected override void ColumnsChanged(object sender, TableColumnChangedEventArgs e)
        {
            if (e.Action == ActionType.Add)
            {
                var column = e.TableColumn as IPlotterMetricsTableColumn;

                // Called once per grid, so each grid gets its own column instance with identical
                // settings.
                DataGridTextColumn CreateMetricsColumn()
                {
                    // Binds to the row's Values indexer by ColumnId with four decimals, so 3.14159
                    // displays as 3.1416.
                    var binding = new Binding($"Values[{column.ColumnId}]") { StringFormat = @"F4" };

                    Style sensorHeaderStyle;
                    if (column.ColumnType == ColumnType.Sensor)
                    {
                        sensorHeaderStyle = SensorColumnHeaderStyle;
                        // Wrapping the base in a new Style leaves the shared style untouched when
                        // the tooltip setter is added below.
                        sensorHeaderStyle = new Style(typeof(DataGridColumnHeader), sensorHeaderStyle);
                    } 
                    else if (column.ColumnType == ColumnType.Channel)
                    {
                        sensorHeaderStyle = ChannelColumnHeaderStyle;
                        sensorHeaderStyle = new Style(typeof(DataGridColumnHeader), sensorHeaderStyle);
                    } else
                    {
                        sensorHeaderStyle = ColumnHeaderStyle;
                        sensorHeaderStyle = new Style(typeof(DataGridColumnHeader), sensorHeaderStyle);
                    }

                    // The tooltip shows the column's Name, while the header text is its Label.
                    sensorHeaderStyle.Setters.Add(new Setter(ToolTipService.ToolTipProperty, column.Name));

                    // Unselected columns are created collapsed rather than skipped, so they keep
                    // their slot; all columns share the width equally with a 30-unit minimum.
                    return new DataGridTextColumn
                    {
                        Binding = binding,
                        DisplayIndex = column.Index,
                        Header = column.Label,
                        MinWidth = 30,
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                        Visibility = column.IsSelected ? Visibility.Visible : Visibility.Collapsed,
                        HeaderStyle = sensorHeaderStyle,
                    };
                }

                // Inserting at Count - 1 keeps each grid's existing last column at the end.
                Columns.Insert(Columns.Count - 1, CreateMetricsColumn());
                AveragesTable.Columns.Insert(AveragesTable.Columns.Count - 1, CreateMetricsColumn());

                // Each T1 column added appends another ascending sort on its values to the row
                // view.
                if (column.ColumnType == ColumnType.T1)
                    this.Items.SortDescriptions.Add(new SortDescription($"Values[{column.ColumnId}]", ListSortDirection.Ascending));
            }

            if (e.Action == ActionType.Remove)
            {
                // First throws when no column has the label, and headers are cast to string, so
                // every header here must be a string.
                Columns.Remove(Columns.First(c => ((string)c.Header).Equals(e.TableColumn.Label)));
                AveragesTable.Columns.Remove(AveragesTable.Columns.First(c => ((string)c.Header).Equals(e.TableColumn.Label)));
            }

            // Both grids refresh their item views after either action, so new bindings and sorts
            // take effect.
            Items.Refresh();
            this.AveragesTable.Items.Refresh();
        }
    }
}
