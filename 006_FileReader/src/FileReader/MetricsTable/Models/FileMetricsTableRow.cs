/*
 * Get-only row of a metrics table, holding Guids for the row, its channel, an optional pair and
 * two events, plus a value map keyed by Guid.
 */
using FileReader.Interface;

namespace FileReader.MetricsTable.Models
{
    public class FileMetricsTableRow : IFileMetricsTableRow
    {
        internal FileMetricsTableRow(
            Guid rowId,
            Guid channelId,
            Guid? pairdId,
            Guid event1Id,
            Guid event2Id,
            Dictionary<Guid, object> values)
        {
            RowId = rowId;
            PairId = pairdId;
            ChannelId = channelId;
            Event1Id = event1Id;
            Event2Id = event2Id;
            // The dictionary is stored as passed and not copied, so changes made by its creator
            // show through Values.
            Values = values;
        }

        public Guid RowId { get; }
        public Guid ChannelId { get; }
        public Guid? PairId { get; }
        public Guid Event1Id { get; }
        public Guid Event2Id { get; }
        public Dictionary<Guid, object> Values { get; }
    }
}
