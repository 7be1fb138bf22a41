/*
 * Defines a table column whose cells hold a metric computed for each source. The column label
 * defaults to the metric's name unless it is overridden.
 */
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Analytics;
using Plot_and_Store.Model.Analytics.Metric;
using System;
using System.Threading.Tasks;

namespace Plot_and_Store.Model.Analytics.Display
{
    /// <summary>
    /// Defines the content and format of a calculated column in a table of analytics data
    /// </summary>
    public class CalculatedTableColumnModel : ITableColumnModel
    {
        public SingleValueMetricSetting MetricSetting { get; init; } = new SingleValueMetricSetting();

        public bool ShowUnit { get; init; } = true;

        private readonly DisplayNameModel _labelSetting;

        public CalculatedTableColumnModel()
        {
            // The delegate reads MetricSetting each time the label is asked for. This means a
            // MetricSetting assigned through an init initializer, which runs after this
            // constructor, is still the one the label names.
            _labelSetting = new DisplayNameModel(() => MetricSetting.MetricName);
        }

        public DisplayNameModel LabelSetting => _labelSetting;
        string ITableColumnModel.Label => _labelSetting.Name;
        string? ITableColumnModel.Tooltip => _labelSetting.Tooltip;

        public async Task<(string stringValue, CalculatedValue? value)> GetValueAsync(IMetricCalculator metricCalculator, IMetricSource metricSource)
        {
            var value = await MetricSetting.GetValueAsync(metricCalculator, metricSource);
            // Returns both the formatted text and the raw calculated value, so callers get the
            // number and its unit as well as the string.
            return (ReportFormat.ToString(value.Value), value);
        }
    }
}
