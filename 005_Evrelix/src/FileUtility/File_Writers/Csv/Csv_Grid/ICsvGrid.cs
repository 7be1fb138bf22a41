/*
 * Exposes tabular data as rows of cells plus a width, for CSV output.
 */
namespace FileUtility.File_Writers.Csv.Csv_Grid;
public interface ICsvGrid<T>
{
  IEnumerable<IEnumerable<T>> GetGrid();
  int Width { get; }
}
