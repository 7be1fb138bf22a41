/*
 * Carries the id of the metrics-table column whose deletion is requested.
 */
using System;

namespace EldaDex.Events.MetricsTable;

public class RequestDeleteMetricsTableColumnEventArgs : EventArgs
{
    public RequestDeleteMetricsTableColumnEventArgs(Guid columnId)
    {
        ColumnId = columnId;
    }
    public Guid ColumnId { get; }
}
