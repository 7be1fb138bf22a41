/*
 * Holds a fixed rows-by-columns array of grid cells and one border setting for the whole grid.
 * Cells start as null and are filled through Set, either with a ready GridContent or with content
 * and spans wrapped into one. Get returns whatever is stored, null included, and both reject a row
 * or column index at or past the grid size.
 */
using System;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class GridModel
{
	public GridModel(int numRows, int numCols)
	{
		if (numRows <= 0)
		{
			throw new ArgumentException("Must be a positive integer value", nameof(numRows));
		}
		if (numCols <= 0)
		{
			throw new ArgumentException("Must be a positive integer value", nameof(numCols));
		}

		// The array is sized once here and never replaced, so NumRows and NumCols always match its
		// dimensions.
		_gridContent = new GridContent[numRows, numCols];
		NumRows = numRows;
		NumCols = numCols;
	}

	public int NumRows { get; }
	public int NumCols { get; }
	public BorderModel Border { get; } = new();

	public GridContent Get(int rowIndex, int columnIndex)
	{
		ValidateIndicies(rowIndex, columnIndex);
		return _gridContent[rowIndex, columnIndex];
	}

	public void Set(int rowIndex, int columnIndex, IPdfContent content, int rowSpan = 1, int columnSpan = 1)
	{
		Set(rowIndex, columnIndex, new GridContent(content)
		{
			RowSpan = rowSpan,
			ColumnSpan = columnSpan
		});
	}

	public void Set(int rowIndex, int columnIndex, GridContent content)
	{
		ValidateIndicies(rowIndex, columnIndex);
		_gridContent[rowIndex, columnIndex] = content;
	}

	void ValidateIndicies(int rowIndex, int columnIndex)
	{
		if (rowIndex >= NumRows)
		{
			string numRowsArgName = nameof(NumRows);
			throw new ArgumentOutOfRangeException(nameof(rowIndex), $"Must be in the range 0-{NumRows - 1} ({numRowsArgName} - 1)");
		}
		if (columnIndex >= NumCols)
		{
			string numColsArgName = nameof(NumCols);
			throw new ArgumentOutOfRangeException(nameof(columnIndex), $"Must be in the range 0-{NumCols - 1} ({numColsArgName} - 1)");
		}
	}

	readonly GridContent?[,] _gridContent;
}
