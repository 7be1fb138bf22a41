/*
 * Carries an action value and the affected metrics table columns as event data. The single-column
 * constructor wraps its argument in a one-element array and delegates to the collection
 * constructor.
 */
using EldaDex.Models;
using IxdaVik.Enums;

namespace EldaDex.Events.MetricsTable
{
    public class MetricsTableColumnsChangedEventArgs : EventArgs
    {
        public MetricsTableColumnsChangedEventArgs(ActionType action, IEnumerable<MasterBridgeMetricsTableColumn> metricsTableColumns)
        {
            Action = action;
            MetricsTableColumns = metricsTableColumns;
        }
        public MetricsTableColumnsChangedEventArgs(ActionType action, MasterBridgeMetricsTableColumn metricsTableColumn)
            : this(action, new[] { metricsTableColumn })
        {
        }
        public ActionType Action { get; }
        public IEnumerable<MasterBridgeMetricsTableColumn> MetricsTableColumns { get; }
    }
}
