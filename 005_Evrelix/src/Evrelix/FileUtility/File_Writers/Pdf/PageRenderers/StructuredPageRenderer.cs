/*
 * Renders one grid-based page layout into a PDF. Render builds a MigraDoc document whose section
 * holds a single table sized to the content area, fills its cells from the grid, and then lets
 * PdfWriterUtils.RenderPages invoke RenderStructuredDocument. Images are kept out of the table:
 * each image cell gets a tag and a drawing action in _placeholderActions. After MigraDoc renders
 * the page, each tag is matched against the render info to find its cell's area, and PdfSharpCore
 * draws the image there. The action map is per-call state cleared around each Render, so calls on
 * one instance must not overlap.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;

using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;

using PDFSharpFigure = PdfSharpCore.Pdf;
using PdfSharpCore.Drawing;

using System;
using System.Collections.Generic;

namespace Evrelix.FileUtility.File_Writers.Pdf.PageRenderers;

internal class StructuredPageRenderer
{
	public void Render(IPdfDocument docModel, PDFSharpFigure.PdfDocument pdfSharpDocument, IStructuredPageLayout pageModel)
	{
		_placeholderActions.Clear();
		var structuredMigraDocDocument = new Document();

		Section section = PdfWriterUtils.InitializeSection(structuredMigraDocDocument, docModel, pageModel);

		GridModel grid = pageModel.Content;
		(Unit contentAreaHeight, Unit contentAreaWidth) = PdfWriterUtils.GetContentAreaSize(section.PageSetup);
		contentAreaHeight -= Unit.FromPoint(1); // Add some margin to account for rounding issues

		// Subtracts one border width per row, so the borders between rows do not push the
		// fixed-height table past the content area.
		if (grid.Border.Width > 0)
		{
			contentAreaHeight -= grid.Border.Width * grid.NumRows;
		}

		InsertContent(section, grid, contentAreaHeight, contentAreaWidth);

		PdfWriterUtils.RenderPages(pdfSharpDocument, section.PageSetup, pageModel, () =>
		{
			RenderStructuredDocument(pdfSharpDocument, structuredMigraDocDocument);
		});

		_placeholderActions.Clear();
	}

	/// <summary>
	/// Builds a table with NumRows rows of exact height and NumCols equal columns, then fills each
	/// non-null grid cell and merges it across its spans.
	/// </summary>
	void InsertContent(Section section, GridModel grid, Unit contentAreaHeight, Unit contentAreaWidth)
	{
		Table table = section.AddTable();
		table.Rows.LeftIndent = 0;

		PdfWriterUtils.SetBorders(table.Borders, grid.Border);

		// With a content height of 600 pt, a border of 0 and 3 rows, each row is 200 pt; the table
		// border is taken off once more before dividing.
		var cellHeight = (contentAreaHeight - table.Borders.Width) / grid.NumRows;
		var cellWidth = (contentAreaWidth - table.Borders.Width) / grid.NumCols;

		for (int i = 0; i < grid.NumCols; i++)
		{
			table.AddColumn(cellWidth);
		}

		// This extra zero-width column is why grid-level locators pass hasExtraColumn: true, which
		// keeps it out of the column count when areas are computed.
		table.AddColumn(Unit.Zero);

		for (int i = 0; i < grid.NumRows; i++)
		{
			Row row = table.AddRow();
			row.HeightRule = RowHeightRule.Exactly;
			row.Height = cellHeight;
		}

		for (int rowIndex = 0; rowIndex < grid.NumRows; rowIndex++)
		{
			Row row = table.Rows[rowIndex];

			for (int colIndex = 0; colIndex < grid.NumCols; colIndex++)
			{
				GridContent? content = grid.Get(rowIndex, colIndex);

				if (content is not null)
				{
					Cell cell = row[colIndex];
					// Spans count cells while MergeDown and MergeRight count extra cells, so a
					// span of 2 becomes a merge of 1.
					cell.MergeDown = content.RowSpan - 1;
					cell.MergeRight = content.ColumnSpan - 1;

					// Only images need a locator, built from the cell's own grid position so that
					// its area can be found after layout.
					var placeholderTag = content.Content is ImageModel ? new CellAreaLocator(rowIndex, colIndex, hasExtraColumn: true) : null;
					var colWidth = cellWidth * content.ColumnSpan;
					InsertContent(cell, new CellAdapter(), content.Content, parentWidth: colWidth, depth: 1, placeholderTag);
				}
			}
		}
	}

	/// <summary>
	/// Adds one content item to a MigraDoc object through the adapter, recursing into horizontal
	/// stacks with depth raised by one; grid cells start at depth 1.
	/// </summary>
	private void InsertContent<TDocObject>(TDocObject docObject, IContainerAdapter<TDocObject> adapter, IPdfContent content, Unit parentWidth, int depth, object? tag)
		where TDocObject : DocumentObject
	{
		switch (content)
		{
			case ParagraphModel paragraph:
				adapter.Add(docObject, PdfWriterUtils.GenerateParagraph(paragraph));
				break;

			case TableModel table:
				adapter.Add(docObject, PdfWriterUtils.GenerateTable(table, parentWidth));
				break;

			case HorizontalStackModel horizontalStack:
				adapter.Add(docObject, PdfWriterUtils.GenerateHorizontalStack(horizontalStack, parentWidth, (cell, columnWidth, nestedContent, index) =>
				{
					var placeholderTag = nestedContent is ImageModel ? new CellAreaLocator(0, index, hasExtraColumn: false) : null;
					InsertContent(cell, new CellAdapter(), nestedContent, parentWidth: columnWidth, depth: depth + 1, placeholderTag);
				}));
				break;

			// Images are not added to the MigraDoc tree. The tag is set on the containing object
			// and a drawing action is stored for after layout, and only an image placed directly
			// in a grid cell (depth 1) with a tag is accepted.
			case ImageModel image:
				if (depth > 1)
				{
					throw new InvalidOperationException("Images cannot be deeply nested inside content: the maximum depth for an image is one.");
				}

				if (tag is null)
				{
					throw new InvalidOperationException("Image could not be added to document: image tag was not generated");
				}

				docObject.Tag = tag;
				_placeholderActions.Add(docObject.Tag, (gfx, area) =>
				{
					PdfWriterUtils.GenerateImage(image, gfx, area);
				});
				break;

			case EmptyModel:
				break;

			default:
				throw new NotImplementedException($"Could not generate content of type '{content.GetType()}'");
		}
	}

	/// <summary>
	/// Lays out the document and creates one PDF page sized and oriented like formatted page 1. It
	/// draws that page, then runs every placeholder action on the same graphics so the images land
	/// on top of the rendered table.
	/// </summary>
	void RenderStructuredDocument(PDFSharpFigure.PdfDocument pdfSharpDocument, Document migraDocument)
	{
		var renderer = new DocumentRenderer(migraDocument);
		renderer.PrepareDocument();
		var pageNumber = 1;

		{
			var page = pdfSharpDocument.AddPage();
			var pageInfo = renderer.FormattedDocument.GetPageInfo(pageNumber);
			page.Width = pageInfo.Width;
			page.Height = pageInfo.Height;
			page.Orientation = pageInfo.Orientation;
			using var gfx = XGraphics.FromPdfPage(page);
			// Unicode text encoding, as MigraDoc's own PDF renderer sets it, so text beyond WinAnsi (Japanese, Chinese, Korean) is written as it is.
			gfx.MUH = PdfSharpCore.Pdf.PdfFontEncoding.Unicode;

			renderer.RenderPage(gfx, pageNumber);
			RenderInfo[]? renderInfo = renderer.GetRenderInfoFromPage(pageNumber);

			foreach ((object tag, Action<XGraphics, ContentArea> renderAction) in _placeholderActions)
			{
				var placeholderArea = GetItemRenderArea(renderInfo, tag);
				renderAction(gfx, placeholderArea);
			}
		}
	}

	/// <summary>
	/// Finds where a tagged object was laid out by checking each render item three ways: the
	/// object's own tag, the cells of a laid-out table, and the single table inside a text frame.
	/// It returns x, y, height and width, and throws if render info is missing or nothing matches.
	/// </summary>
	static ContentArea GetItemRenderArea(RenderInfo[]? renderInfo, object tag)
	{
		if (renderInfo is null)
		{
			throw new InvalidOperationException("Could not get render info from document");
		}

		foreach (RenderInfo info in renderInfo)
		{
			// Both sides are typed object, so this compares references; locator tags on cells are
			// matched by value further down.
			if (info.DocumentObject.Tag == tag)
			{
				Area area = info.LayoutInfo.ContentArea;
				return new ContentArea(area.X, area.Y, area.Height, area.Width);
			}

			if (info.DocumentObject is Table parentTable)
			{
				foreach (Row tableRow in parentTable.Rows)
				{
					foreach (Cell cell in tableRow.Cells)
					{
						if (cell.Tag is CellAreaLocator locator && locator.Equals(tag))
						{
							Area area = info.LayoutInfo.ContentArea;

							return locator.GetContentArea(cell, parentTable, area);
						}
					}
				}
			}

			// MigraDoc will incorrectly set the dimensions of a table inside of a TextFrame (for the headers of the document) to the
			// ones of the parent TextFrame (it acts as if the border around the table doesn't exist). We need to handle this case as well.
			if (info.DocumentObject is TextFrame textFrame)
			{
				if (textFrame.Elements.Count == 1 && textFrame.Elements[0] is Table table)
				{
					for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
					{
						Row row = table.Rows[rowIndex];

						for (int colIndex = 0; colIndex < row.Cells.Count; colIndex++)
						{
							Cell cell = row[colIndex];

							if (cell.Tag is CellAreaLocator locator && locator.Equals(tag))
							{
								Area textFrameArea = info.LayoutInfo.ContentArea;
								// Adds back the border that the frame's area leaves out: two
								// border widths to the height and one to the width.
								var heightWithMargin = textFrameArea.Height + 2 * ContentArea.ToPtUnit(table.Borders.Width);
								var widthWithMargin = textFrameArea.Width + ContentArea.ToPtUnit(table.Borders.Width);

								return locator.GetContentArea(cell, table, heightWithMargin, widthWithMargin, textFrameArea.X, textFrameArea.Y);
							}
						}
					}
				}
			}
		}

		throw new InvalidOperationException($"Could not get render info for object with tag '{tag}'");
	}

	/// <summary>
	/// Maps each image tag to its drawing action; InsertContent fills it and
	/// RenderStructuredDocument runs it within one Render call, and the Equals and GetHashCode of
	/// CellAreaLocator make equal positions the same key.
	/// </summary>
	readonly Dictionary<object, Action<XGraphics, ContentArea>> _placeholderActions = [];

	/// <summary>
	/// Identifies a cell by row, column and whether its table has the extra zero-width column, and
	/// computes the cell's area from the table's laid-out size, assuming all rows and all columns
	/// are equal.
	/// </summary>
	private class CellAreaLocator : IEquatable<CellAreaLocator>
	{
		public CellAreaLocator(int rowIndex, int columnIndex, bool hasExtraColumn)
		{
			_rowIndex = rowIndex;
			_columnIndex = columnIndex;
			_hasExtraColumn = hasExtraColumn;
		}

		public override bool Equals(object? obj)
		{
			return Equals(obj as CellAreaLocator);
		}

		public bool Equals(CellAreaLocator? other)
		{
			return other is not null &&
				   _rowIndex == other._rowIndex &&
				   _columnIndex == other._columnIndex &&
				   _hasExtraColumn == other._hasExtraColumn;
		}

		public ContentArea GetContentArea(Cell cell, Table table, Area tableArea)
		{
			return GetContentArea(cell, table, tableArea.Height, tableArea.Width, tableArea.X, tableArea.Y);
		}

		/// <summary>
		/// A table 310 pt high with 3 rows and a 1 pt border gives rows of (310 - 4) / 3 = 102 pt;
		/// row index 1 starts 103 + 1 = 104 pt below the table top, and MergeDown 1 makes it 102 *
		/// 2 + 1 = 205 pt tall.
		/// </summary>
		public ContentArea GetContentArea(Cell cell, Table table, XUnit tableHeight, XUnit tableWidth, XUnit tableX, XUnit tableY)
		{
			int numCols = table.Columns.Count;
			if (_hasExtraColumn)
			{
				// If the zero-width column were counted, the table width would be divided one way
				// too many.
				numCols--;
			}
			int numRows = table.Rows.Count;

			XUnit borderWidth = ContentArea.ToPtUnit(table.Borders.Width);
			XUnit height = (tableHeight - (numRows + 1) * borderWidth) / numRows;
			XUnit width = (tableWidth - (numCols + 1) * borderWidth) / numCols;

			XUnit cellX = (width + borderWidth) * _columnIndex + borderWidth;
			XUnit cellY = (height + borderWidth) * _rowIndex + borderWidth;
			XUnit cellHeight = height * (cell.MergeDown + 1) + cell.MergeDown * borderWidth;
			XUnit cellWidth = width * (cell.MergeRight + 1) + cell.MergeRight * borderWidth;

			XUnit x = cellX + tableX;
			XUnit y = cellY + tableY;

			return new ContentArea(x, y, cellHeight, cellWidth);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(_rowIndex, _columnIndex, _hasExtraColumn);
		}

		public static bool operator ==(CellAreaLocator? left, CellAreaLocator? right)
		{
			return EqualityComparer<CellAreaLocator>.Default.Equals(left, right);
		}

		public static bool operator !=(CellAreaLocator? left, CellAreaLocator? right)
		{
			return !(left == right);
		}

		readonly int _rowIndex;
		readonly int _columnIndex;
		readonly bool _hasExtraColumn;
	}
}
