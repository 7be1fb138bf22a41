/*
 * Provides a table column that shows each metric source's name, with no unit and no calculated
 * value.
 */
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using System;
using System.Threading.Tasks;

namespace Plot_and_Store.Model.Analytics.Display
{
    public class NameTableColumnModel : ITableColumnModel
    {
        private string _labelOverride = Resources.Name;

        public string Label { get => _labelOverride; set => _labelOverride = value; }

        public string? Tooltip { get; set; } = null;

        public bool ShowUnit => false;

        public async Task<(string stringValue, CalculatedValue? value)> GetValueAsync(IMetricCalculator metricCalculator, IMetricSource metricSource)
        {
            // Nothing is really awaited; the method is async only to match the interface
            // signature.
            await Task.CompletedTask;
            // A source with a null name yields an empty cell rather than null.
            return (metricSource.Name ?? string.Empty, null);
        }
    }
}
