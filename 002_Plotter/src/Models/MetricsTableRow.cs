/*
 * Metrics table row tied to a channel, an optional pair and two event ids. Its cell values sit in
 * a Guid-keyed dictionary that starts empty.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Table;
using Plotter.Interface;
using System;
using System.Collections.Generic;

namespace Plotter.Models
{
    public class MetricsTableRow : PropertyChangedBase, ITableRow, IPlotterMetricsTableRow
    {
        public Guid RowId { get; }
        public Dictionary<Guid, object> Values { get; } = new Dictionary<Guid, object>();
        public Guid ChannelId { get; }
        public Guid? PairId { get; }
        public Guid Event1Id { get; }
        public Guid Event2Id { get; }
        public MetricsTableRow(Guid channelId, Guid? pairId, Guid event1Id, Guid event2Id)
        {
            // The RowId is new for each instance, so two rows built from identical channel and
            // event ids still count as distinct rows.
            RowId = System.Guid.NewGuid();
            ChannelId = channelId;
            PairId = pairId;
            Event1Id = event1Id;
            Event2Id = event2Id;
        }

    }
}
