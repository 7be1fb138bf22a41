using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using SolmeLix.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Signals;
using Plot_and_Store.Model.Analytics.Metric;

namespace Plot_and_Store.Model.Analytics.DataSeriesSource
{
    /// <summary>
    /// Plots a chart with the cycle number on the X axis, and the metric of that cycle on the Y axis
    /// </summary>
    public class CycleDataSeriesSource : IDataSeriesSource
    {
        private static readonly CalculationTypeEnumConverter _calculationTypeEnumConverter = new CalculationTypeEnumConverter();

        public CalculationType CalculationType { get; set; }

        public string XAxisTitle { get; } = Resources.RepNumber;

        public string? CalculationDisplayName => _calculationTypeEnumConverter.ToString(CalculationType);

        /// <summary>
        /// Produces one value per cycle, in cycle order; the list is returned as the result holds
        /// it, without copying.
        /// </summary>
        public async Task<(List<double> values, Units units)> GetDataSeriesAsync(IMetricCalculator metricCalculator, MetricSourceBinding binding)
        {
            var result = await binding.MetricSource.CalculateCycleChannelMetricAsync(metricCalculator, CalculationType);
            return (result.Values, result.Unit);
        }
    }
}
