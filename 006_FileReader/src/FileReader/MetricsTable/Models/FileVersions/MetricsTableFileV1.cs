/*
 * Version 1 form of the metrics table file, whose columns and rows are already typed as the latest
 * models.
 */
using FileReader.Json;

namespace FileReader.MetricsTable.Models.FileVersions
{
    public class MetricsTableFileV1 : VersionedJsonModel<MetricsTableFile>
    {
        private const int VERSION = 1;

        public List<FileMetricsTableColumn> MetricsTableColumns { get; set; } = [];
        public List<FileMetricsTableRow> MetricsTableRows { get; set; } = [];

        public MetricsTableFileV1()
            : base(VERSION) { }

        internal override MetricsTableFile ConvertToLatestModelVersion()
        {
            // The same list instances are handed to the new file, so no elements are copied or
            // converted here.
            return new MetricsTableFile
            {
                MetricsTableColumns = MetricsTableColumns,
                MetricsTableRows = MetricsTableRows
            };
        }
    }
}
