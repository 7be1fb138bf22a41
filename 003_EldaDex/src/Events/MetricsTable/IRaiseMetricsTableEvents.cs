/*
 * Raises requests to add or delete metrics table rows and columns, the same kinds of change that
 * IHandleMetricsTableChanged handles.
 */
using System;

namespace EldaDex.Events.MetricsTable;

public interface IRaiseMetricsTableEvents
{
    event EventHandler<RequestNewMetricsTableRowEventArgs> RequestNewMetricsTableRow;
    event EventHandler<RequestDeleteMetricsTableRowEventArgs> RequestDeleteMetricsTableRow;
    event EventHandler<RequestNewMetricsTableColumnEventArgs> RequestNewMetricsTableColumn;
    event EventHandler<RequestDeleteMetricsTableColumnEventArgs> RequestDeleteMetricsTableColumn;
}
