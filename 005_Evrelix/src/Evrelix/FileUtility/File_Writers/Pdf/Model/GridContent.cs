/*
 * Wraps one piece of PDF content with the number of grid rows and columns it covers. Both spans
 * start at 1, and their setters reject zero or negative values with an ArgumentException that
 * names the property.
 */
using System;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class GridContent
{
	public const int DEFAULT_SPAN = 1;

	public GridContent(IPdfContent content)
	{
		Content = content;
	}

	public IPdfContent Content { get; }

	public int ColumnSpan
	{
		get => _columnSpan;
		set
		{
			ValidateSpan(value, nameof(ColumnSpan));
			_columnSpan = value;
		}
	}

	public int RowSpan
	{
		get => _rowSpan;
		set
		{
			ValidateSpan(value, nameof(RowSpan));
			_rowSpan = value;
		}
	}

	void ValidateSpan(int span, string argumentName)
	{
		if (span <= 0)
		{
			throw new ArgumentException("Must be a positive integer value", argumentName);
		}
	}

	int _columnSpan = DEFAULT_SPAN;
	int _rowSpan = DEFAULT_SPAN;
}
