/*
 * Describes a requested new metrics-table row that links a channel, an optional pair and two
 * events, with values keyed by column id.
 */
using System;
using System.Collections.Generic;

namespace EldaDex.Events.MetricsTable;

public class RequestNewMetricsTableRowEventArgs : EventArgs
{
    /// <summary>
    /// An omitted row id gets a fresh Guid and omitted values get an empty dictionary, so the
    /// manager never sees a null RowId or Values.
    /// </summary>
    public RequestNewMetricsTableRowEventArgs(Guid channelId, Guid? pairId, Guid event1Id, Guid event2Id, Guid? rowId = null, Dictionary<Guid, object>? values = null)
    {
        ChannelId = channelId;
        PairId = pairId;
        Event1Id = event1Id;
        Event2Id = event2Id;
        RowId = rowId ?? Guid.NewGuid();
        Values = values ?? new Dictionary<Guid, object>();
    }

    public Guid RowId { get; }
    public Guid ChannelId { get; }
    public Guid? PairId { get; }
    public Guid Event1Id { get; }
    public Guid Event2Id { get; }
    public Dictionary<Guid, object> Values { get; }
}
