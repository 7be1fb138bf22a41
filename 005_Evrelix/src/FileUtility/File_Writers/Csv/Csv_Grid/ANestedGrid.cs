namespace FileUtility.File_Writers.Csv.Csv_Grid;

/// <summary>
/// Lays out a grid of sub-grids. Each row of sub-grids is expanded line by line, and each cell is
/// padded to its column width.
/// </summary>
public abstract class ANestedGrid<T> : ICsvGrid<T>
{
    private readonly T _emptyValue;
    protected readonly bool _reuseList;

    public ANestedGrid(T emptyValue, bool reuseList)
    {
        _emptyValue = emptyValue;
        _reuseList = reuseList;
    }

    /// <summary>
    /// Grid An IEnumerable of IEnumerables containing the injectable data objects
    /// </summary>
    protected abstract IEnumerable<IEnumerable<ICsvGrid<T>>> Grid { get; }

    public abstract IEnumerable<int> GetColumnWidth();

    /// <summary>
    /// The total width of the columns in this data grid
    /// </summary>
    public int Width => GetColumnWidth().Sum();

    public IEnumerable<IEnumerable<T>> GetGrid()
    {
        List<int> columnWidths = GetColumnWidth().ToList();

        // One outer row yields as many CSV lines as its tallest sub-grid.
        return Grid.Select(row => GetRow(row, columnWidths)).SelectMany(a => a);
    }

    public IEnumerable<IEnumerable<T>> GetRow(IEnumerable<ICsvGrid<T>> grids, List<int> columnWidths)
    {
        // A sub-grid that runs out yields an empty sequence, which PadEnumerable fills with
        // _emptyValue.
        var cols = CsvGridUtil.Rotate<IEnumerable<T>>(grids.Select(grid => grid.GetGrid()), [], _reuseList);

        return ProcessRows(cols, columnWidths, _emptyValue);
    }

    public static IEnumerable<IEnumerable<S>> ProcessRows<S>(IEnumerable<List<IEnumerable<S>>> rows,
        List<int> columnWidths, S emptyValue)
    {
        // Throws if a row has more cells than columnWidths has entries.
        return rows
            .Select(r =>
                r.Select((cell, index) => PadEnumerable(cell, columnWidths[index], emptyValue))
                    .SelectMany(a => a));
    }

    /// <summary>
    /// Ensures that the provided list expands out to the specified width by tacking on default values to end
    /// </summary>
    /// <param name="data">list of values</param>
    /// <param name="width">width to set the list to</param>
    /// <param name="defaultValue">value to use if the data element does not contain the values</param>
    public static IEnumerable<S> PadEnumerable<S>(IEnumerable<S> data, int width, S defaultValue)
    {
        var count = 0;
        // A null sequence counts as empty, giving width default values. A longer sequence is not
        // truncated.
        if (data is not null)
        {
            foreach (S val in data)
            {
                yield return val;
                count++;
            }
        }
        for (var i = count; i < width; i++)
        {
            yield return defaultValue;
        }
    }
}
