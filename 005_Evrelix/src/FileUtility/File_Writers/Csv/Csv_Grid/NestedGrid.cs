/*
 * Grid of child grids kept as rows that may differ in length; ANestedGrid lays each row's children
 * side by side, padding each to its column's width.
 */
namespace FileUtility.File_Writers.Csv.Csv_Grid;

public class NestedGrid<T> : ANestedGrid<T>
{

    /// <summary>
    /// _superGrid An IEnumerable of IEnumerables containing the injectable data objects
    /// </summary>
    private readonly List<List<ICsvGrid<T>>> _superGrid;

    public NestedGrid(List<List<ICsvGrid<T>>> grid, T emptyValue, bool reuseList = false) : base(emptyValue, reuseList)
    {
        ArgumentNullException.ThrowIfNull(grid, nameof(grid));
        _superGrid = grid;
    }

    public NestedGrid(T emptyValue, bool reuseList = false) : this([], emptyValue, reuseList)
    {
    }

    protected override IEnumerable<IEnumerable<ICsvGrid<T>>> Grid => _superGrid;

    public void AddRow(params ICsvGrid<T>[] grid)
    {
        _superGrid.Add(grid.ToList());
    }

    /// <summary>
    /// Places the given grids in a new column after the widest row, one per row from row 0 down.
    /// </summary>
    public void AddColumn(params ICsvGrid<T>[] grid)
    {
        var currentColumnCount = _superGrid.Any() ? _superGrid.Max(row => row.Count) : 0;

        for (int r = 0; r < grid.Length; r++)
        {
            SetValue(r, currentColumnCount, grid[r]);
        }
    }

    /// <summary>
    /// Missing rows and cells up to the target are created first, so any position can be set.
    /// </summary>
    public void SetValue(int row, int column, ICsvGrid<T> value)
    {
        while (_superGrid.Count <= row)
        {
            _superGrid.Add([]);
        }

        while (_superGrid[row].Count <= column)
        {
            _superGrid[row].Add(new EmptyGrid<T>());
        }

        _superGrid[row][column] = value;
    }

    /// <summary>
    /// Each column's width is the largest Width among rows long enough to have that column, e.g.
    /// rows of widths [2, 3] and [4] give [4, 3].
    /// </summary>
    public override IEnumerable<int> GetColumnWidth()
    {
        int rows = _superGrid.Any() ? _superGrid.Max(row => row.Count) : 0;


        return Enumerable.Range(0, rows)
            .Select(
                i => _superGrid
                    .Where(row => row.Count > i)
                    .Max(row => row[i].Width));
    }
}
