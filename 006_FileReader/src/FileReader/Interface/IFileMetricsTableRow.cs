/*
 * One metrics table row tied to a channel, two events and an optional pair, with nullable values
 * keyed by Guid.
 */
using System;
using System.Collections.Generic;

namespace FileReader.Interface;

public interface IFileMetricsTableRow
{
    Guid RowId { get; }
    Guid ChannelId { get; }
    Guid? PairId { get; }
    Guid Event1Id { get; }
    Guid Event2Id { get; }
    Dictionary<Guid, object?> Values { get; }
}
