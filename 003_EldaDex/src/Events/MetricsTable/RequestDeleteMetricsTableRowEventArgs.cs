/*
 * Carries the id of the metrics-table row to delete.
 */
using System;

namespace EldaDex.Events.MetricsTable;

public class RequestDeleteMetricsTableRowEventArgs : EventArgs
{
    public RequestDeleteMetricsTableRowEventArgs(Guid rowId)
    {
        RowId = rowId;
    }
    public Guid RowId { get; }
}
