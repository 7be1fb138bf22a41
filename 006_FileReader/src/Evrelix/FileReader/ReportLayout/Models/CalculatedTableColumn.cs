/*
 * Table column, tagged Calculated, that pairs a label title with a SingleValueMetricSetting for
 * its values; CalculatedTableColumnV1 builds it when a column is read from JSON.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class CalculatedTableColumn : ITableColumn
    {
        public int Version { get; } = 1;

        public TableColumnType Discriminator { get; } = TableColumnType.Calculated;

        public CalculatedTableColumn(DisplayNameTitle label, SingleValueMetricSetting metricSetting)
        {
            Label = label;
            MetricSetting = metricSetting;
        }

        public DisplayNameTitle Label { get; }
        public SingleValueMetricSetting MetricSetting { get; }
    }
}
