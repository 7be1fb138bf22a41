/*
 * Turns a single-value metric setting into a one-point data series for a channel chart, with the X
 * axis titled as a channel.
 */
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using SolmeLix.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plot_and_Store.Model.Analytics.Metric;

namespace Plot_and_Store.Model.Analytics.DataSeriesSource
{
    public class ChannelDataSeriesSource : IDataSeriesSource
    {
        public SingleValueMetricSetting MetricSetting { get; init; } = new SingleValueMetricSetting();

        public string XAxisTitle { get; } = Resources.Channel;

        public string? CalculationDisplayName => MetricSetting.MetricName;

        public async Task<(List<double> values, Units units)> GetDataSeriesAsync(IMetricCalculator metricCalculator, MetricSourceBinding binding)
        {
            (double value, Units unit, int _) = await MetricSetting.GetValueAsync(metricCalculator, binding.MetricSource);

            // The single value is wrapped in a one-element list to fit the list shape the
            // interface requires. The count from the metric result is dropped, so a value of 12.5
            // becomes the series [12.5] with the metric's unit.
            return (new List<double>() { value }, unit);
        }
    }
}
