/*
 * Holds the current metrics-table file model and converts it to the older column layout. Rows pass
 * through unchanged. Only columns differ: each column's newer Type is turned back into a Label.
 */
using Evrelix.FileReader.MetricsTable.Models.ColumnVersions;
using Evrelix.FileUtility.File_Writers.Json;
using FileReader.MetricsTable.Models.ColumnVersions;
using FileReader.MetricsTable.Models.RowVersions;

namespace FileUtility.File_Writers.MetricsTable;

internal class MetricsTableFileModel : IBackwardsCompatibleModel<MetricsTableFileModel_2_0_0>
{
    public int Version { get; } = 1;
    public List<FileMetricsTableColumnV2> MetricsTableColumns { get; } = new();
    public List<FileMetricsTableRowV1> MetricsTableRows { get; } = new();
    public MetricsTableFileModel_2_0_0 ConvertToOldest()
    {
        MetricsTableFileModel_2_0_0 ver1 = new();
        ver1.MetricsTableColumns.AddRange(MetricsTableColumns.Select(ConvertToOldFileColumn));
        ver1.MetricsTableRows.AddRange(MetricsTableRows);
        return ver1;
    }
    private static FileMetricsTableColumnV1 ConvertToOldFileColumn(FileMetricsTableColumnV2 column)
    {
        // If Type has no entry in Conversion, TryGetValue leaves label at its type's default, and
        // the old column is written with that value.
        FileMetricsTableColumnV1.Conversion.TryGetValue(column.Type, out var label);
        return new FileMetricsTableColumnV1
        {
            ColumnId = column.ColumnId,
            IsHidable = column.IsHidable,
            IsSelected = column.IsSelected,
            Name = column.Name,
            Label = label,
            Index = column.Index
        };
    }
}

internal class MetricsTableFileModel_2_0_0
{
    public int Version { get; } = 1;
    public List<FileMetricsTableColumnV1> MetricsTableColumns { get; } = new();
    public List<FileMetricsTableRowV1> MetricsTableRows { get; } = new();
}
