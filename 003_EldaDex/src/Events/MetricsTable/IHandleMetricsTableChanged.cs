/*
 * Handlers for changes to metrics table rows and columns.
 */
namespace EldaDex.Events.MetricsTable;

public interface IHandleMetricsTableChanged
{
    void OnMetricsTableRowChanged(object sender, MetricsTableRowsChangedEventArgs e);
    void OnMetricsTableColumnChanged(object sender, MetricsTableColumnsChangedEventArgs e);
}
