/*
 * Settable version-1 JSON shape of a page. JsonSerializer fills its properties, with nested types
 * handled by the converters in the options, and ConvertToLatestModelVersion passes them to the
 * PageLayout constructor in the same order.
 */
using Evrelix.FileReader.ReportLayout.Models.ChannelVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayVersions;
using Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions;
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.PageVersions
{
    internal class PageLayoutV1 : VersionedJsonModel<PageLayout>
    {
        public PageLayoutV1() : base(version: 1)
        { }

        public string Name { get; set; }

        public string VariantName { get; set; }

        public int NumRows { get; set; }

        public int NumColumns { get; set; }

        public InputConfiguration InputConfiguration { get; set; }

        public IReadOnlyList<ReportChannel> Channels { get; set; }

        public IReadOnlyList<IMetricSource> MetricSources { get; set; }

        public IReadOnlyList<Display> Displays { get; set; }
        internal override PageLayout ConvertToLatestModelVersion()
        {
            // If the JSON has no InputConfiguration, that property stays null and the PageLayout
            // constructor throws ArgumentNullException here.
            return new PageLayout(Name, VariantName, NumRows, NumColumns, InputConfiguration, Channels, MetricSources, Displays);
        }
    }
}
