using SolmeLix.Utils;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Service.Analytics;
using System;
using System.Threading.Tasks;

namespace Plot_and_Store.Model.Analytics.Display
{
    /// <summary>
    /// Defines the metric to display and how it should be displayed for an individual metric source
    /// </summary>
    public class SingleValueMetricSetting
    {
        public CalculationType CalculationTypeWithinCycle { get; set; }

        public CalculationType CalculationTypeBetweenCycles { get; set; }

        public bool CyclePoint { get; set; }

        /// <summary>
        /// Gets the programmatic name of the metric to calculate
        /// </summary>
        /// <remarks>
        /// This name is also used for the default display name and plot legend
        /// </remarks>
        public string MetricName
        {
            get
            {
                // Differing types produce a combined name. When both are equal, only the single
                // type's name is used, and CyclePoint is ignored.
                if (CalculationTypeWithinCycle != CalculationTypeBetweenCycles)
                {
                    return _calculationTypeEnumConverter.ConvertToDefaultDisplayString(
                        CalculationTypeBetweenCycles, CalculationTypeWithinCycle, CyclePoint);
                }
                return _calculationTypeEnumConverter.ToString(CalculationTypeWithinCycle);
            }
        }

        /// <summary>
        /// CyclePoint chooses point-wise reduction across cycles instead of reducing each cycle
        /// first.
        /// </summary>
        public async Task<CalculatedValue> GetValueAsync(IMetricCalculator metricCalculator, IMetricSource metricSource)
        {
            var result = CyclePoint ?
                await metricSource.CalculateCyclePointMetricAsync(metricCalculator, CalculationTypeWithinCycle, CalculationTypeBetweenCycles) :
                await metricSource.CalculateCycleMetricAsync(metricCalculator, CalculationTypeWithinCycle, CalculationTypeBetweenCycles);
            return result;
        }

        private static readonly CalculationTypeEnumConverter _calculationTypeEnumConverter = new CalculationTypeEnumConverter();
    }
}
