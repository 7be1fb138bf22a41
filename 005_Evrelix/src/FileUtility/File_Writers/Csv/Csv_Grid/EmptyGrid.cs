/*
 * Grid with no rows and zero width; NestedGrid fills gaps with it.
 */
namespace FileUtility.File_Writers.Csv.Csv_Grid;

public class EmptyGrid<T> : ICsvGrid<T>
{
    public IEnumerable<IEnumerable<T>> GetGrid()
    {
        return [];
    }

    public int Width => 0;
}
