using IxdaVik.Enums;
using Plotter.Interface;
using System;

namespace Evrelix.Plotter.Events
{
    /// <summary>
    /// A metrics table column that was added (Add) or is to be dropped (Remove).
    /// </summary>
    public class PlotterMetricsTableColumnEventArgs : EventArgs
    {
        public PlotterMetricsTableColumnEventArgs(ActionType action, IPlotterMetricsTableColumn metricsTableColumn)
        {
            Action = action;
            MetricsTableColumn = metricsTableColumn;
        }

        public ActionType Action { get; }
        public IPlotterMetricsTableColumn MetricsTableColumn { get; }
    }
}
