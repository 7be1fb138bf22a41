/*
 * Wraps a table's rows in a TableViewModelBase for display, with untitled columns and one view row
 * for each non-header row. The view model is built in the constructor and rebuilt by each call to
 * ReloadViewModel, and PropertyChanged fires when it is replaced.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using IxdaVik.BaseClasses;
using Plotter.Models;

namespace Plot_and_Store.Model.Analytics;

public class LayoutTableModel : TableModel, INotifyPropertyChanged
{
    /// <summary>
    /// Using new hides the base type's PropertyChanged, so handlers subscribed through a TableModel
    /// reference do not see ViewModel changes.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;

    public LayoutTableModel(params RowModel[] rows) : this((IReadOnlyList<RowModel>)rows)
    {
    }

    /// <summary>
    /// Starts as an empty view model, so ViewModel is not null when ReloadViewModel returns early.
    /// </summary>
    private TableViewModelBase _viewModel = new();

    public LayoutTableModel(IReadOnlyList<RowModel> rows) : base(rows)
    {
        ReloadViewModel();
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

    public void ReloadViewModel()
    {
        // With no rows or no columns, the previous view model stays in place.
        if (Rows.Count == 0 || ColumnCount == 0) return;
        
        // PropertyChanged is raised here, before columns and rows are added, so listeners receive
        // the new object while it is still empty.
        ViewModel = new TableViewModelBase();
        var columns = new TableColumn[ColumnCount];
        for (int i = 0; i < ColumnCount; i++)
        {
            var header = string.Empty;
            columns[i] = new TableColumn(header, i);
            ViewModel.AddColumn(columns[i]);
        }

        // Header rows are skipped, and cells go to columns by position, so a row must have no more
        // cells than ColumnCount.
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
