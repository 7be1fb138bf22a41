/*
 * Version 1 JSON shape for big number display data: a title, three flags for channel name, N value
 * and channel color, one metric binding and a single-value metric setting. All six are handed in
 * that order to BigNumberDisplayData.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.BigNumberVersions;

public class BigNumberDisplayDataV1 : VersionedPolymorphicJsonModel<IDisplayData>
{
    public BigNumberDisplayDataV1() : base(1, 0) { }

    public DisplayNameTitle Title { get; set; }

    public bool IncludeChannelName { get; set; }

    public bool IncludeNValue { get; set; }

    public bool UseChannelColor { get; set; }

    public MetricSourceBinding MetricSourceBinding { get; set; }

    public SingleValueMetricSetting MetricSetting { get; set; }

    internal override IDisplayData ConvertToLatestModelVersion()
    {
        return new BigNumberDisplayData(Title, IncludeChannelName, IncludeNValue, UseChannelColor, MetricSourceBinding, MetricSetting);
    }
}
