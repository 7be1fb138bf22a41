/*
 * Display settings for one large value: a title, one metric source binding, a
 * SingleValueMetricSetting with its within-cycle and between-cycle calculation types, and three
 * flags for including the channel name, including an N value and using the channel color.
 */
using Evrelix.FileReader.ReportLayout.Enums;

namespace Evrelix.FileReader.ReportLayout.Models
{
    public class BigNumberDisplayData : IDisplayData
    {
        public int Version { get; } = 1;

        public BigNumberDisplayData(DisplayNameTitle title, bool includeChannelName, bool includeNValue, bool useChannelColor,
            MetricSourceBinding metricSourceBinding, SingleValueMetricSetting metricSetting)
        {
            Title = title;
            IncludeChannelName = includeChannelName;
            IncludeNValue = includeNValue;
            UseChannelColor = useChannelColor;
            MetricSourceBinding = metricSourceBinding;
            MetricSetting = metricSetting;
        }

        public DisplayDataType Discriminator { get; }

        public DisplayNameTitle Title { get; }

        public bool IncludeChannelName { get; }

        public bool IncludeNValue { get; }

        public bool UseChannelColor { get; }

        public MetricSourceBinding MetricSourceBinding { get; }

        public SingleValueMetricSetting MetricSetting { get; }
    }
}
