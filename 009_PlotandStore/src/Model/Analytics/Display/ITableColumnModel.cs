using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Service.Analytics;
using Signals;
using System.Threading.Tasks;

namespace Plot_and_Store.Model.Analytics.Display
{
    /// <summary>
    /// Defines the content and format of a column in a table of analytics data
    /// </summary>
    public interface ITableColumnModel
    {
        /// <summary>
        /// False for columns with no numeric value, such as the name column.
        /// </summary>
        bool ShowUnit { get; }

        /// <summary>
        /// The label to display at the top of the pdf column
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Null when no tooltip is shown.
        /// </summary>
        string? Tooltip { get; }

        /// <summary>
        /// Gets the display value of this column for the given trial
        /// </summary>
        Task<(string stringValue, CalculatedValue? value)> GetValueAsync(IMetricCalculator metricCalculator, IMetricSource metricSource);
    }
}
