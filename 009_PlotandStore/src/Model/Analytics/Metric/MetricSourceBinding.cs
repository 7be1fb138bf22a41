using System.Windows.Media;

namespace Plot_and_Store.Model.Analytics.Metric
{
    /// <summary>
    /// Provides metric source to display in a specific plot with a given color
    /// </summary>
    public class MetricSourceBinding
    {
        /// <summary>
        /// Wraps a source so a plot can recolor it without changing the shared source.
        /// </summary>
        public MetricSourceBinding(IMetricSource metricSource)
        {
            MetricSource = metricSource;
        }

        public IMetricSource MetricSource { get; }

        /// <summary>
        /// A set ColorOverride wins; otherwise the source's color is used.
        /// </summary>
        public Color Color => ColorOverride ?? MetricSource.Color;

        public Color? ColorOverride { get; set; }
    }
}
