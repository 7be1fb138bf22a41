/*
 * Table model with observable columns and rows and the default collection view over the rows. Rows
 * and columns are deduplicated by id, and column additions raise ColumnsChangedEvent. Deleting
 * selected rows needs a writable table and a Yes in a confirmation box. The copy command puts the
 * selected columns of every row on the clipboard as tab-separated text, then sets
 * CopyToClipboardSuccess for about a second.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using IxdaVik.Commands;
using IxdaVik.Enums;
using IxdaVik.MVVM.Table;
using IxdaVik.Resources;
using Evrelix.WpfToolkit.Properties;

namespace IxdaVik.BaseClasses;

public class TableViewModelBase : PropertyChangedBase
{
    public delegate void RefreshTable();
    public ObservableCollection<ITableColumn> Columns { get; } = new ObservableCollection<ITableColumn>();
    public ObservableCollection<ITableRow> Rows { get; } = new ObservableCollection<ITableRow>();
    public List<ITableRow> SelectedRows { get; set; } = new List<ITableRow>();
    public ICollectionView RowsView { get; }
    public ICommand SelectedColumnsChanged { get; set; }
    public ICommand CopyToClipboardCommand { get; set; }

    protected bool _isReadonly = true;

    private bool _areRowsSelected;
    private bool _copyToClipboardSuccess;
    public bool AreRowsSelected
    {
        get => _areRowsSelected;
        set
        {
            _areRowsSelected = value;
            RaisePropertyChanged(nameof(TableViewModelBase.AreRowsSelected));
        }
    }
    public bool CopyToClipboardSuccess
    {
        get => _copyToClipboardSuccess;
        set
        {
            _copyToClipboardSuccess = value;
            RaisePropertyChanged(nameof(TableViewModelBase.CopyToClipboardSuccess));
        }
    }

    public EventHandler<TableColumnChangedEventArgs> ColumnsChangedEvent;
    public RefreshTable refreshTable;
    
    public TableViewModelBase()
    {
        CopyToClipboardCommand = new DelegateCommand(OnCopyToClipboard);
        // The default view is shared by every control bound directly to Rows, so sorting or
        // filtering set here applies to them too.
        RowsView = CollectionViewSource.GetDefaultView(Rows);
    }

    public virtual void AddRow(ITableRow tableRow)
    {
        if (Rows.Any(r => r.RowId == tableRow.RowId)) return;

        Rows.Add(tableRow);
    }

    public virtual void RemoveRow(ITableRow tableRow)
    {
        // Single throws if no row, or more than one row, has the given RowId.
        Rows.Remove(Rows.Where(r => r.RowId == tableRow.RowId).Single());
    }

    public virtual void AddColumn(ITableColumn tableColumn)
    {
        if (Columns.Select(c => c.ColumnId).Contains(tableColumn.ColumnId)) return;

        Columns.Add(tableColumn);
        ColumnsChangedEvent?.Invoke(this, new TableColumnChangedEventArgs(ActionType.Add, tableColumn));
    }

    public virtual void DeleteRows()
    {
        // _isReadonly starts true, so deletion does nothing until a subclass clears it.
        if (!_isReadonly)
            if (CanDelete())
                foreach (var selectedRow in SelectedRows)
                    RemoveRow(selectedRow);
    }

    protected virtual bool CanDelete()
    {
        // Lists 1-based positions in ascending order: rows at indexes 4 and 1 appear as the Row
        // resource text with 2, then with 5.
        var rows = SelectedRows.Cast<ITableRow>().Select(row => Rows.IndexOf(row)).OrderBy(index => index).Select(row => $"{Evrelix.WpfToolkit.Properties.Resources.Row} {row + 1}");
        return CustomMessageBox.Show(Evrelix.WpfToolkit.Properties.Resources.DeleteRows, Evrelix.WpfToolkit.Properties.Resources.AreYouSureYouWantToDeleteTheseRows, MessageBoxButton.YesNo, rows) == MessageBoxResult.Yes;
    }

    private void OnCopyToClipboard(object obj)
    {
        var clipboardValue = new StringBuilder();
        // Columns appear in Index order, not collection order, and every row in Rows is copied,
        // not only SelectedRows.
        var selectedColumns = Columns.Where(c => c.IsSelected).OrderBy(c => c.Index).ToList();
        var maxIndex = selectedColumns.Count - 1;

        // add columns
        for (int i = 0; i < selectedColumns.Count; i++)
        {
            clipboardValue.Append(selectedColumns[i].Label);
            if (i < maxIndex)
                clipboardValue.Append('\t');   // tab
        }
        clipboardValue.AppendLine();

        // add rows
        foreach (var row in Rows)
        {
            for (int j = 0; j < selectedColumns.Count; j++)
            {
                // Each cell is looked up by its column's ColumnId. For example, columns A and B
                // give a header line of A, tab, B, then one line per row.
                clipboardValue.Append(row.Values[selectedColumns[j].ColumnId]);
                if (j < maxIndex)
                    clipboardValue.Append('\t');   // tab
            }
            clipboardValue.AppendLine();
        }

        Clipboard.SetText(clipboardValue.ToString());
        ClipboardSuccessful();
    }

    private async void ClipboardSuccessful()
    {
        // Runs without being awaited by the caller; the flag clears about one second after each
        // copy.
        CopyToClipboardSuccess = true;
        await Task.Delay(1000);
        CopyToClipboardSuccess = false;
    }
}
