/*
 * Shows numeric table rows as a TableViewModelBase with caller-supplied column headers and
 * optional header tooltips. The constructor builds the view model once; each later ReloadViewModel
 * call replaces it and raises PropertyChanged. Header rows in the data are left out, and column
 * titles come only from the headers list.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using IxdaVik.BaseClasses;
using Plotter.Models;

namespace Plot_and_Store.Model.Analytics;

public class NumericTableModel : TableModel, INotifyPropertyChanged
{
    /// <summary>
    /// Hides the base type's PropertyChanged; only handlers subscribed through this type hear about
    /// a replaced ViewModel.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Begins as an empty view model, so ViewModel has a value even when the rows or columns are
    /// empty.
    /// </summary>
    private TableViewModelBase _viewModel = new();

    public NumericTableModel(IReadOnlyList<string> columnHeaders, IReadOnlyList<RowModel> rows, IReadOnlyList<string> headerTooltips = null) : base(rows)
    {
        ReloadViewModel(columnHeaders, headerTooltips);
    }


    public TableViewModelBase ViewModel
    {
        get { return _viewModel; }
        private set
        {
            if (_viewModel != value)
            {
                _viewModel = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ViewModel)));
            }
        }
    }

    public void ReloadViewModel(IReadOnlyList<string> columnHeaders, IReadOnlyList<string> headerTooltips)
    {
        // Empty data returns before the header count is checked, so a mismatched header list
        // raises no error in that case.
        if (Rows.Count == 0 || ColumnCount == 0) return;
        // The headers must match ColumnCount exactly: three columns with two headers throws
        // ArgumentException.
        if (ColumnCount != columnHeaders.Count)
            throw new ArgumentException($"Cannot create table: number of column headers did not match number of table columns", nameof(columnHeaders));
        
        ViewModel = new TableViewModelBase();
        var columns = new TableColumn[columnHeaders.Count];
        for (int i = 0; i < columnHeaders.Count; i++)
        {
            var header = columnHeaders[i];
            // A null headerTooltips gives every column a null tooltip; a non-null list needs at
            // least one entry for each header.
            columns[i] = new TableColumn(header, i, tooltip: headerTooltips?[i]);
            ViewModel.AddColumn(columns[i]);
        }

        // Cells are placed in columns by position, so a data row may have fewer cells than there
        // are headers, but not more.
        foreach (var row in Rows.Where(r => !r.IsHeader))
        {
            var tableRow = new TableRow();
            for (int i = 0; i < row.Cells.Count; i++)
            {
                var paragraph = row.Cells[i];
                tableRow.Values.Add(columns[i].ColumnId, paragraph);
            }

            ViewModel.AddRow(tableRow);
        }
    }
}
