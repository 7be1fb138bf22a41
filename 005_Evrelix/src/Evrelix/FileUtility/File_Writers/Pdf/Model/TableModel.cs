/*
 * A PDF table built from rows that must all have the same number of cells, together with its font,
 * border and margin settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model
{
    public class TableModel : IPdfContent, ITableBasedContent
    {
        public TableModel(params RowModel[] rows) : this(rows.ToList())
        { }

        public FontModel Font { get; } = new FontModel();
        public BorderModel Border { get; } = new BorderModel();
        public MarginsModel Margins { get; } = new MarginsModel();

        public TableModel(IReadOnlyList<RowModel> rows)
        {
            // An empty row list is accepted, but one row with three cells and another with two
            // throws.
            if (rows.Count > 0 && rows.Any(r => r.Cells.Count != rows[0].Cells.Count))
            {
                throw new ArgumentException("All rows must have the same number of cells", nameof(rows));
            }

            Rows = rows;
        }

        /// <summary>
        /// The column count is taken from the first row, since the constructor makes all rows
        /// match; an empty table gives 0.
        /// </summary>
        public int ColumnCount => Rows.Count > 0 ? Rows[0].Cells.Count : 0;

        public IReadOnlyList<RowModel> Rows { get; }
    }
}
