/*
 * Grid over an existing sequence of rows with a given or computed width.
 */
namespace FileUtility.File_Writers.Csv.Csv_Grid;

public class PopulatedGrid<T> : ICsvGrid<T>
{
    private readonly IEnumerable<IEnumerable<T>> _data;

    public IEnumerable<IEnumerable<T>> GetGrid()
    {
        return _data;
    }

    public int Width { get; }

    /// <summary>
    /// E.g. FillValue(0, 2, 3) is two rows of three zeros, width 3.
    /// </summary>
    public static PopulatedGrid<T> FillValue(T value, int rows = 1, int columns = 1)
    {
        return new PopulatedGrid<T>(Enumerable.Repeat(Enumerable.Repeat(value, columns), rows), columns);
    }

    public PopulatedGrid(IEnumerable<IEnumerable<T>> values, int width)
    {
        _data = values;
        Width = width;
    }

    /// <summary>
    /// Width defaults to the longest row's length, or 0 with no rows.
    /// </summary>
    public PopulatedGrid(IEnumerable<IEnumerable<T>> values)
        : this(values, values.Any() ? values.Max(r => r.Count()) : 0)
    {
    }
}
