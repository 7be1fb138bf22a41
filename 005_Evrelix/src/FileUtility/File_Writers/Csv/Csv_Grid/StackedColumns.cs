/*
 * Grid built from column sequences of possibly different lengths; GetGrid transposes them into
 * rows through Rotate, filling exhausted columns with the default value, and the width is the
 * column count.
 */
namespace FileUtility.File_Writers.Csv.Csv_Grid;

public class StackedColumns<T> : ICsvGrid<T>
{
    private List<IEnumerable<T>> _columns;
    private T _defaultValue;
    private bool _reuseList;
    public StackedColumns(List<IEnumerable<T>> columns, T emptyValue, bool reuseList = false)
    {
        _columns = columns;
        _defaultValue = emptyValue;
        _reuseList = reuseList;
        Width = columns.Count;
    }

    public int Width { get; }

    public IEnumerable<IEnumerable<T>> GetGrid() => CsvGridUtil.Rotate(_columns, _defaultValue, _reuseList);
}
