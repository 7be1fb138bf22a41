/*
 * Latest metrics table file model; the explicit interface members expose the mutable lists as
 * sequences of interface types without copying them.
 */
using FileReader.Interface;

namespace FileReader.MetricsTable.Models
{
    public class MetricsTableFile : IMetricsTableFile
    {
        IEnumerable<IFileMetricsTableColumn> IMetricsTableFile.MetricsTableColumns => MetricsTableColumns;
        IEnumerable<IFileMetricsTableRow> IMetricsTableFile.MetricsTableRows => MetricsTableRows;

        public List<FileMetricsTableColumn> MetricsTableColumns { get; set; } = [];
        public List<FileMetricsTableRow> MetricsTableRows { get; set; } = [];

    }
}
