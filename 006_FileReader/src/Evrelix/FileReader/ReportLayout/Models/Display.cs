/*
 * Places one IDisplayData on a page grid: the cell where it starts, given by RowIndex and
 * ColumnIndex, and how many rows and columns it covers. All values are stored as given, without
 * checks.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class Display
    {
        public int Version { get; } = 1;

        public Display(int rowSpan, int columnSpan, int rowIndex, int columnIndex, IDisplayData data)
        {
            RowSpan = rowSpan;
            ColumnSpan = columnSpan;
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            Data = data;
        }

        public int RowSpan { get; }

        public int ColumnSpan { get; }

        public int RowIndex { get; }

        public int ColumnIndex { get; }

        public IDisplayData Data { get; }
    }
}
