/*
 * Builds the page header in two passes. AddHeaderContent lays out a three-column MigraDoc table
 * with a bold, centred title in the middle and a small label/value metadata block on the right. It
 * also moves the top margin down so that body content starts below the header. The logo is not
 * part of that table: RenderHeaderImages draws it later, straight onto the finished PdfSharpCore
 * pages at the left margin, scaled to the 2 cm header height.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;

using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;

using PdfSharpCore.Pdf;


namespace Evrelix.FileUtility.File_Writers.Pdf.PageRenderers;

internal static class HeaderGenerator
{
	public static void AddHeaderContent(IPdfDocument docModel, HeaderInfo headerInfo, PageSetup pageSetup, HeaderFooter header)
	{
		pageSetup.HeaderDistance = docModel.DocumentMargins.Top;
		Unit contentAreaWidth = PdfWriterUtils.GetContentAreaSize(pageSetup).Item2;

		// The header sits inside the top margin, so the margin grows by the header height plus the
		// configured gap; without this, body content would overlap the header.
		pageSetup.TopMargin += _headerHeight + Unit.FromPoint(docModel.HeaderContentMargin);

		Table table = header.AddTable();
		InitializeTableColumns(table, NUM_HEADER_COLUMNS, contentAreaWidth);

		var columnWidth = contentAreaWidth / NUM_HEADER_COLUMNS;
		for (int i = table.Columns.Count; i < NUM_HEADER_COLUMNS; i++)
		{
			table.AddColumn(columnWidth);
		}

		Row titleRow = table.AddRow();
		var title = new TextModel(headerInfo.Title)
		{
			Decoration = TextDecoration.Bold,
		};

		// The leading line break moves the title down one line within its cell.
		var titleParagraph = new ParagraphModel([
			new LineBreakModel(),
			title
		])
		{
			TextAlignment = TextAlignment.Center
		};
		titleParagraph.Font.Size = 15;
		titleRow[1].Add(PdfWriterUtils.GenerateParagraph(titleParagraph));

		// The metadata goes into a text frame in the third column, holding a two-column table that
		// splits that column's width evenly, for example 150 pt into two columns of 75 pt.
		Table metaData = titleRow[2].AddTextFrame().AddTable();
		metaData.Format.Font.Size = Unit.FromPoint(8);
		InitializeTableColumns(metaData, 2, titleRow[2].Column.Width);

		AddMetadataRow(metaData, headerInfo.TrialLabel, headerInfo.TrialName);
		AddMetadataRow(metaData, headerInfo.SubjectLabel, headerInfo.SubjectName);
	}

	public static void RenderHeaderImages(PdfDocument pdfSharpDocument, int startingPageCount, int endingPageCount, PageSetup pageSetup, HeaderInfo headerInfo)
	{
		// The end index is exclusive, and a fresh logo stream is opened for each page.
		for (int i = startingPageCount; i < endingPageCount; i++)
		{
			using var gfx = PdfSharpCore.Drawing.XGraphics.FromPdfPage(pdfSharpDocument.Pages[i]);
			using var stream = headerInfo.Logo.ImageSource.GetImageStream(LOGO_WIDTH, LOGO_HEIGHT);
			// XImage reads from the stream's current position; sources may leave it at the end.
			stream.Position = 0;
			var image = PdfSharpCore.Drawing.XImage.FromStream(() => stream);

			// Both sides are divided by the same ratio, so the logo keeps its shape at exactly the
			// header height: an image 113.4 pt tall and 200 pt wide gives a ratio of 2 and is
			// drawn at about 100 by 56.7 pt.
			double maxDpiHeightToWidthRatio = image.PointHeight / _headerHeight.Point;

			gfx.DrawImage(image,
				x: pageSetup.LeftMargin.Point,
				y: pageSetup.HeaderDistance.Point,
				width: image.PointWidth / maxDpiHeightToWidthRatio,
				height: _headerHeight.Point
			);
		}
	}

	static void InitializeTableColumns(Table table, int numColumns, Unit parentWidth)
	{
		var columnWidth = parentWidth / numColumns;
		for (int i = 0; i < numColumns; i++)
		{
			table.AddColumn(columnWidth);
		}
	}

	static void AddMetadataRow(Table metadata, string label, string value)
	{
		Row row = metadata.AddRow();
		var labelModel = new TextModel(label)
		{
			Decoration = TextDecoration.Bold,
		};
		var labelText = new ParagraphModel(labelModel)
		{
			TextAlignment = TextAlignment.Right,
		};
		row[0].Add(PdfWriterUtils.GenerateParagraph(labelText));

		var valueText = new ParagraphModel(value);
		row[1].Add(PdfWriterUtils.GenerateParagraph(valueText));
	}

	readonly static Unit _headerHeight = Unit.FromCentimeter(2);
	private const int NUM_HEADER_COLUMNS = 3;
	private const int LOGO_WIDTH = 3;
	private const int LOGO_HEIGHT = 2;
}
