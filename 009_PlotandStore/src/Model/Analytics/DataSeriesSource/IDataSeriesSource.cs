/*
 * Describes a chart series source: its X axis title, its calculation display name, and an async
 * fetch of values and units for a bound metric source.
 */
using SolmeLix.Utils;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Service.Analytics;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Plot_and_Store.Model.Analytics.DataSeriesSource
{
    public interface IDataSeriesSource
    {
        string XAxisTitle { get; }

        string? CalculationDisplayName { get; }

        Task<(List<double> values, Units units)> GetDataSeriesAsync(IMetricCalculator metricCalculator, MetricSourceBinding binding);
    }
}
