/*
 * Nested grid given as columns of child grids with caller-supplied column widths; Grid transposes
 * the columns into rows, filling short columns with EmptyGrid, and ANestedGrid pads each child to
 * its width.
 */
namespace FileUtility.File_Writers.Csv.Csv_Grid;

public class StackedNestedColumns<T> : ANestedGrid<T>
{
    private readonly List<IEnumerable<ICsvGrid<T>>> _columns;
    private readonly List<int> _columnWidth;

    public StackedNestedColumns(List<IEnumerable<ICsvGrid<T>>> columns, List<int> columnWidth, T emptyValue, bool reuseList = false) : base(emptyValue, reuseList)
    {
        // Each column needs exactly one width.
        if (columns.Count != columnWidth.Count)
        {
            throw new ArgumentException("Column and width count must match");
        }

        _columns = columns;
        _columnWidth = columnWidth;
    }

    protected override IEnumerable<IEnumerable<ICsvGrid<T>>> Grid => CsvGridUtil.Rotate<ICsvGrid<T>>(_columns, new EmptyGrid<T>(), _reuseList);

    public override IEnumerable<int> GetColumnWidth()
    {
        return _columnWidth;
    }
}
