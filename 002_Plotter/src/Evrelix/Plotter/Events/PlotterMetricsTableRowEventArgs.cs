using IxdaVik.Enums;
using Plotter.Interface;
using System;

namespace Evrelix.Plotter.Events
{
    /// <summary>
    /// A metrics table row that was added (Add) or is to be dropped (Remove).
    /// </summary>
    public class PlotterMetricsTableRowEventArgs : EventArgs
    {
        public PlotterMetricsTableRowEventArgs(ActionType action, IPlotterMetricsTableRow metricsTableRow)
        {
            Action = action;
            MetricsTableRow = metricsTableRow;
        }

        public ActionType Action { get; }
        public IPlotterMetricsTableRow MetricsTableRow { get; }
    }
}
