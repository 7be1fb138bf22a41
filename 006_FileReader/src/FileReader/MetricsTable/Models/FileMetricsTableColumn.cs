/*
 * Describes one column of a metrics table. IsSelected and Index can change after creation, and
 * every other value is fixed by the internal constructor, so only code in this assembly can create
 * a column.
 */
using Evrelix.FileReader.MetricsTable.Enums;
using FileReader.Interface;
namespace FileReader.MetricsTable.Models;

public class FileMetricsTableColumn : IFileMetricsTableColumn
{
    internal FileMetricsTableColumn(Guid columnId, bool isHidable, bool isSelected, string name, string label, FileColumnType columnType, int index)
    {
        ColumnId = columnId;
        IsHidable = isHidable;
        IsSelected = isSelected;
        Name = name;
        Label = label;
        Index = index;
        Type = columnType;
    }

    public Guid ColumnId { get; }

    public bool IsHidable { get; }

    public bool IsSelected { get; set; }

    public string Name { get; }

    public string Label { get; }

    public int Index { get; set; }

    public FileColumnType Type { get; }
}
