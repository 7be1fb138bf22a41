/*
 * Version 1 row model that JSON deserialization fills in and that becomes a FileMetricsTableRow
 * through that class's internal constructor.
 */
using FileReader.Json;

namespace FileReader.MetricsTable.Models.RowVersions
{
    public class FileMetricsTableRowV1 : VersionedJsonModel<FileMetricsTableRow>
    {
        private const int VERSION = 1;

        public FileMetricsTableRowV1()
            : base(VERSION) { }

        public Guid RowId { get; set; }
        public Guid ChannelId { get; set; }
        public Guid? PairId { get; set; }
        public Guid Event1Id { get; set; }
        public Guid Event2Id { get; set; }
        /// <summary>
        /// This property has no initializer, so if the JSON has no Values it stays null and is
        /// passed on as null.
        /// </summary>
        public Dictionary<Guid, object> Values { get; set; }

        internal override FileMetricsTableRow ConvertToLatestModelVersion()
        {
            return new FileMetricsTableRow(
                RowId,
                ChannelId,
                PairId,
                Event1Id,
                Event2Id,
                Values);
        }
    }
}
