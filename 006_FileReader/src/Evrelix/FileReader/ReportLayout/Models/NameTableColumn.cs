/*
 * Table column that holds only a text label, set once in the constructor.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class NameTableColumn : ITableColumn
    {
        public int Version { get; } = 1;

        public NameTableColumn(string label)
        {
            Label = label;
        }

        public TableColumnType Discriminator { get; }
        public string Label { get; }
    }
}
