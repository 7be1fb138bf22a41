/*
 * Display settings for a table, tagged Table: the metric source bindings it lists and its columns,
 * such as NameTableColumn or CalculatedTableColumn. Unlike the other display data types shown, it
 * has no title.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class TableDisplayData : IDisplayData
    {
        public int Version { get; } = 1;

        public TableDisplayData(
            IReadOnlyList<MetricSourceBinding> metricSourceBinding,
            IReadOnlyList<ITableColumn> columns    
            )
        {
            MetricSourceBindings = metricSourceBinding;
            Columns = columns;
        }

        public DisplayDataType Discriminator { get; } = DisplayDataType.Table;

        public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; }

        public IReadOnlyList<ITableColumn> Columns { get; }
    }
}
