/*
 * Holds an in-memory metrics table whose rows are kept in ascending order of the value in the
 * column labelled "T1", so that column must be added before any row arrives. Each row keeps a
 * reference to its source row's value dictionary rather than a copy.
 */
using FileReader.Interface;

namespace FileUtility.File_Writers.Csv;

internal class CsvMetricsTable
{
    public List<CsvMetricsTableColumn> MetricsTableColumns { get; } = new();
    public List<CsvMetricsTableRow> MetricsTableRows { get; } = new();
    public void AddRow(CsvMetricsTableRow row)
    {
        // This is an insertion sort step: the new row goes before the first stored row with a
        // larger T1, so rows with equal T1 keep their arrival order. For example, with stored 1.0,
        // 2.0, 2.0, a new 2.0 is appended at the end.
        var t1Guid = MetricsTableColumns.SingleOrDefault(c => c.Label.Equals("T1")).ColumnId;
        for (var i = 0; i < MetricsTableRows.Count; i++)
        {
            var currentRow = MetricsTableRows[i];
            if ((double)row.Values[t1Guid] < (double)currentRow.Values[t1Guid])
            {
                MetricsTableRows.Insert(i, row);
                return;
            }
        }
        MetricsTableRows.Add(row);
    }
    public void Clear()
    {
        MetricsTableColumns.Clear();
        MetricsTableRows.Clear();
    }
}
internal class CsvMetricsTableColumn
{
    public CsvMetricsTableColumn() { }
    public CsvMetricsTableColumn(IFileMetricsTableColumn metricsTableColumn)
    {
        ColumnId = metricsTableColumn.ColumnId;
        Label = metricsTableColumn.Label;
    }
    public Guid ColumnId { get; set; }
    public string? Label { get; set; }
}
internal class CsvMetricsTableRow
{
    public CsvMetricsTableRow(IFileMetricsTableRow metricsTableRow)
    {
        Values = metricsTableRow.Values;
    }

    public Dictionary<Guid, dynamic?> Values { get; }
}
