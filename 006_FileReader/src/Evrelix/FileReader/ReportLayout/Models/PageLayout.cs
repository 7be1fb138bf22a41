/*
 * Immutable description of one report page: its name and variant name, grid size in rows and
 * columns, input configuration, and the channels, metric sources and displays placed on it.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class PageLayout
    {
        public int Version { get; } = 1;

        public PageLayout(string name,
            string variantName,
            int numRows, 
            int numColumns,
            InputConfiguration inputConfiguration,
            IReadOnlyList<ReportChannel> channels,
            IReadOnlyList<IMetricSource> metricSources,
            IReadOnlyList<Display> displays)
        {
            // Only inputConfiguration is checked; null here throws ArgumentNullException before
            // any property is set, while null names or lists are stored as given.
            ArgumentNullException.ThrowIfNull(inputConfiguration);
            Name = name;
            VariantName = variantName;
            NumRows = numRows;
            NumColumns = numColumns;
            InputConfiguration = inputConfiguration;
            Channels = channels;
            MetricSources = metricSources;
            Displays = displays;
        }

        public string Name { get; }

        public string VariantName { get; }

        public int NumRows { get; }

        public int NumColumns { get; }

        public InputConfiguration InputConfiguration { get; }

        public IReadOnlyList<ReportChannel> Channels { get; }

        public IReadOnlyList<IMetricSource> MetricSources { get; }

        public IReadOnlyList<Display> Displays { get; }
    }
}
