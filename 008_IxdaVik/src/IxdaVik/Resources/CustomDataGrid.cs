/*
 * DataGrid that takes its columns from a TableViewModelBase data context rather than from markup,
 * and keeps the two in step. On a context change, it removes the old view model's columns, then
 * adds the new one's and subscribes to its add and remove notifications. Selection, column
 * reordering and the Delete key go back to the view model.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Table;

namespace IxdaVik.Resources
{
    public class CustomDataGrid : DataGrid
    {
        public CustomDataGrid() 
        {
            DataContextChanged += OnDataContextChanged;
            SelectionChanged += OnSelectionChanged;
            ColumnDisplayIndexChanged += OnColumnDisplayIndexChanged;
            PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext is TableViewModelBase)
            {
                TableViewModelBase viewModel = DataContext as TableViewModelBase;
                viewModel.AreRowsSelected = this.SelectedItems.Count > 0;
                // Every selected item must be an ITableRow, or the cast throws.
                viewModel.SelectedRows = this.SelectedItems.Cast<ITableRow>().ToList();
            }
        }

        protected virtual void OnColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
        {
            if (this.DataContext is TableViewModelBase)
            {
                var viewModel = DataContext as TableViewModelBase;
                // Columns are matched by label against the header, so only the first of duplicate
                // labels is updated. The new position is stored as Index, which GenerateBinding
                // uses as DisplayIndex.
                var match = viewModel.Columns.FirstOrDefault(c => c.Label.Equals(e.Column.Header));
                if (match != null) match.Index = e.Column.DisplayIndex;
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is TableViewModelBase oldViewModel)
            {
                oldViewModel.ColumnsChangedEvent -= ColumnsChanged;
                // Old columns are found by header text, the same key they got when they were
                // generated.
                foreach (ITableColumn column in oldViewModel.Columns)
                    this.Columns.Remove(this.Columns.FirstOrDefault(c => column.Label.Equals(c.Header)));
            }
            if (this.DataContext is TableViewModelBase)
            {
                TableViewModelBase viewModel = DataContext as TableViewModelBase;
                // Adds the view model columns to the grid after the old view model's columns
                // and handler have been removed.
                viewModel.ColumnsChangedEvent += ColumnsChanged;

                foreach (ITableColumn column in viewModel.Columns)
                {
                    this.Columns.Add(GenerateBinding(column));
                }
                this.Items.Refresh();
            }           
        }

        protected virtual void ColumnsChanged(object sender, TableColumnChangedEventArgs e)
        {
            if (e.Action == Enums.ActionType.Add)
            {
                ITableColumn column = e.TableColumn;
                this.Columns.Add(GenerateBinding(column));
            }
            else if (e.Action == Enums.ActionType.Remove)
            {
                // Single throws unless exactly one column carries the label; the header is read as
                // the string label that GenerateBinding set.
                this.Columns.Remove(this.Columns.Single(c => ((string)c.Header).Equals(e.TableColumn.Label)));
            }

            this.Items.Refresh();
        }

        /// <summary>
        /// Each cell binds the row's Values indexer by ColumnId; for example, ColumnId 3 gives the
        /// path Values[3]. Columns share star width with a 30-pixel floor and are collapsed, not
        /// removed, when not selected.
        /// </summary>
        protected virtual DataGridTextColumn GenerateBinding(ITableColumn column)
        {
            Binding binding = new Binding($"Values[{column.ColumnId}]");

            // A new style based on the grid's header style, so adding the tooltip setter leaves
            // the shared style untouched.
            Style sharedCenteredHeaderStyle = new Style(typeof(DataGridColumnHeader), this.ColumnHeaderStyle);

            if (column.Tooltip != null)
            {
                // FindResource throws if the named tooltip style is not in scope.
                var tooltip = new ToolTip { Content = column.Tooltip, Style = (Style)this.FindResource("CenteredRoundedBoxTooltip") };
                ToolTipService.SetInitialShowDelay(tooltip, 0);
                sharedCenteredHeaderStyle.Setters.Add(new Setter(ToolTipService.ToolTipProperty, tooltip));
            }

            DataGridTextColumn textCol = new DataGridTextColumn
            {
                Binding = binding,
                DisplayIndex = column.Index,
                Header = column.Label,
                MinWidth = 30,
                Width = new DataGridLength(1.0, DataGridLengthUnitType.Star),
                Visibility = column.IsSelected ? Visibility.Visible : Visibility.Collapsed,
                HeaderStyle = sharedCenteredHeaderStyle
            };

            return textCol;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete && this.DataContext is TableViewModelBase)
            {
                TableViewModelBase vm = (TableViewModelBase)DataContext;
                vm.DeleteRows();
                // Marking the key handled keeps the grid's own Delete row removal from also
                // running.
                e.Handled = true;
            }
        }
    }
}
