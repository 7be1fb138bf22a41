/*
 * Writes a string grid to a CSV file, cleaning each cell so an embedded separator or line break
 * cannot split it, and provides Rotate, the transposition the grid types use.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace FileUtility.File_Writers.Csv.Csv_Grid;

public static class CsvGridUtil
{
    /// <summary>
    /// Runs of commas or line breaks become one space when comma is the separator, e.g. "a,,b"
    /// becomes "a b".
    /// </summary>
    private static readonly Regex _invalidCsvChars = new("[,\n\r]+", RegexOptions.Compiled);

    /// <summary>
    /// Semicolons and line breaks inside a cell are replaced by one space when semicolon is the
    /// separator.
    /// </summary>
    private static readonly Regex _invalidSemicolonCsvChars = new("[;\n\r]+", RegexOptions.Compiled);

    public static void WriteToFile(this ICsvGrid<string> grid, string path, bool useBom = false)
    {
        var separator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," ? "; " : ", ";

        using StreamWriter sw = new(path, false, new UTF8Encoding(useBom));
        foreach (IEnumerable<string> row in grid.GetGrid())
        {
            sw.WriteLine(string.Join(separator, row.Select(c => separator == "; " ? _invalidSemicolonCsvChars.Replace(c, " ") : CleanUpString(c))));
        }
    }

    private static string CleanUpString(string row)
    {
        return _invalidCsvChars.Replace(row, " ");
    }

    /// <summary>
    /// Advances each column enumerator once per row; an exhausted column gives defaultValue and is
    /// no longer polled, and output stops when all are exhausted. E.g. [1, 2, 3] and [x] yield [1,
    /// x], [2, d], [3, d]. With reuseList one list is yielded repeatedly and overwritten.
    /// </summary>
    public static IEnumerable<List<S>> Rotate<S>(IEnumerable<IEnumerable<S>> cols, S defaultValue, bool reuseList)
    {
        var enumerators = cols
            .Select(c => c.GetEnumerator()).ToList();

        // Indices are stored reversed and walked from the end, so columns are visited in ascending
        // order and RemoveAt(i) only shifts visited entries.
        var rows = Enumerable.Range(0, enumerators.Count).Reverse().ToList();

        List<S>? values = null;

        bool hasNext = true;
        while (hasNext)
        {
            if (!reuseList || values == null)
            {
                values = Enumerable.Repeat(defaultValue, enumerators.Count()).ToList();
            }

            hasNext = false;

            for (int i = rows.Count - 1; i >= 0; i--)
            {
                var row = rows[i];
                var e = enumerators[row];
                if (e.MoveNext())
                {
                    values[row] = e.Current;
                    hasNext = true;
                }
                else
                {
                    if (reuseList)
                    {
                        values[row] = defaultValue;
                    }
                    rows.RemoveAt(i);
                }
            }

            if (hasNext)
            {
                yield return values;
            }
        }
        foreach (var e in enumerators)
        {
            e.Dispose();
        }
    }
}
