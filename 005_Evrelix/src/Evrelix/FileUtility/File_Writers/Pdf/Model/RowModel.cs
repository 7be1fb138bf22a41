/*
 * Describes a table row as a read-only list of paragraph cells, copied from the constructor
 * arguments, plus a font, a minimum height and a header flag.
 */
using System.Collections.Generic;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class RowModel
{
	public FontModel Font { get; } = new();
	public double MinHeightPoints { get; set; } = double.NaN;

	readonly List<ParagraphModel> _cells;

	public RowModel(params ParagraphModel[] cells)
	{
		_cells = new List<ParagraphModel>(cells);
	}

	public IReadOnlyList<ParagraphModel> Cells => _cells;

	public bool IsHeader { get; set; }
}
