#region

using System.Drawing;
using System.Text.RegularExpressions;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using Evrelix.FileUtility.File_Writers.Pdf.PageRenderers;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PageSetup = MigraDocCore.DocumentObjectModel.PageSetup;
using Table = MigraDocCore.DocumentObjectModel.Tables.Table;

#endregion

namespace Evrelix.FileUtility.File_Writers.Pdf;

internal class PdfWriterUtils
{
    /// <summary>
    /// Applies the document font to the Normal style with defaults forced on, so every later
    /// paragraph inherits a complete color and size.
    /// </summary>
    public static Section InitializeSection(Document document, IPdfDocument docModel, IPageLayout pageModel)
    {
        SetFontFormatting(document.Styles["Normal"].Font, docModel.Font, true);

        var section = document.AddSection();
        // Clones the default setup so margin changes stay local to this section.
        section.PageSetup = document.DefaultPageSetup.Clone();
        SetPageMargins(section.PageSetup, docModel.DocumentMargins);
        HeaderGenerator.AddHeaderContent(docModel, pageModel.HeaderContentInfo, section.PageSetup, section.Headers.Primary);

        return section; // Return Section for RenderPages helper
    }

    /// <summary>
    /// Counts pages before and after rendering so header images go only onto the pages this layout
    /// produced.
    /// </summary>
    public static void RenderPages(PdfSharpCore.Pdf.PdfDocument pdfSharpDocument, MigraDocCore.DocumentObjectModel.PageSetup pageSetup, IPageLayout pageModel, Action renderContent)
    {
        var originalPageCount = pdfSharpDocument.PageCount;
        renderContent();  // Render content for this page
        var updatedPageCount = pdfSharpDocument.PageCount;
        HeaderGenerator.RenderHeaderImages(pdfSharpDocument, originalPageCount, updatedPageCount, pageSetup, pageModel.HeaderContentInfo);
    }

    public static (Unit height, Unit width) GetContentAreaSize(MigraDocCore.DocumentObjectModel.PageSetup pageSetup)
    {
        var height = pageSetup.PageHeight - (pageSetup.TopMargin + pageSetup.BottomMargin);
        var width = pageSetup.PageWidth - (pageSetup.LeftMargin + pageSetup.RightMargin);

        return (height, width);
    }
    
    
    /// <summary>
    /// Lays out a copy of the table in a throwaway document to measure its rendered size. The
    /// caller's table is left attached to its own parent.
    /// </summary>
    private static Area GetTableContentArea(Table table)
    {
        var document = new Document();
        var section = document.AddSection();
        section.Add(table.Clone());

        var renderer = new PdfDocumentRenderer { Document = document };
        renderer.RenderDocument();

        var renderInfos = renderer.DocumentRenderer.GetRenderInfoFromPage(1);
        // Anything other than a single render object on the first page means the table could not
        // be measured, for example if it spilled onto a second page.
        if (renderInfos.Length != 1)
        {
            throw new InvalidOperationException("Could not get table render info");
        }

        return renderInfos[0].LayoutInfo.ContentArea;
    }

    private static void SetPageMargins(MigraDocCore.DocumentObjectModel.PageSetup pageSetup, MarginsModel margins)
    {
        pageSetup.TopMargin = margins.Top;
        pageSetup.BottomMargin = margins.Bottom;
        pageSetup.LeftMargin = margins.Left;
        pageSetup.RightMargin = margins.Right;
    }


    public static Paragraph GenerateParagraph(ParagraphModel model)
    {
        var paragraph = new Paragraph();
        
        foreach (var textModel in model.Text)
        {
            switch (textModel)
            {
                case LineBreakModel:
                    paragraph.AddLineBreak();
                    break;

                case TextModel text:
                    // Migradoc does not correctly handle pure-language text without spaces to force wrapping :(
                    // This is a cheat where we inject zero-width spaces into the text to force proper wrapping
                    // Try to mostly match how [things would have worked / were intended to work] if every character was a space

                    // Re-definition of "word" as a combination of a normal word block and non-spaces
                    var wordBlocks = Regex.Split(text.Text, @"(\S+)");
                    
                    // Character threshold at which we don't break things up
                    var wrapLengthThreshold = Utility.NotoSansFontResolver.CharWrapCount;
                    // US English allowance is 15~20 chars; see https://arxiv.org/pdf/2402.14000.pdf
                    
                    var text2 = string.Join(string.Empty, wordBlocks.Select(s =>
                    {
                        // Runs shorter than the threshold stay unchanged. Longer runs get a
                        // zero-width space after every non-space character, which gives
                        // MigraDoc a break point between each pair.
                        return s.Length < wrapLengthThreshold ? s : Regex.Replace(s, @"\S", "$0\u200B");
                    }));
                    // Weirdly, having the zero-width space belong to the actual word, 
                    //  rather than strictly being after the word, prevents some characters from being miswrapped
                    // Also note that this causes the "highlight" textmode to break the words in half
                    // For some reason, the problem characters are almost always within the first ~60 columns
                    
                    var formattedText = paragraph.AddFormattedText(text2, text.Decoration.ToMigraDoc());
                    // Run-level font settings apply only where the model sets them, and otherwise
                    // inherit from the paragraph.
                    SetFontFormatting(formattedText.Font, text.Font, false);
                    break;
            }
        }

        paragraph.Format.Alignment = model.TextAlignment.ToMigraDoc();
        SetFontFormatting(paragraph.Format.Font, model.Font, false);
        SetMargins(paragraph.Format, model.Margins);
        return paragraph;
    }

    /// <summary>
    /// Lays out the items side by side as a one-row table inside a text frame, one item per column.
    /// </summary>
    public static TextFrame GenerateHorizontalStack(HorizontalStackModel model, Unit parentWidth,
        Action<Cell, Unit, IPdfContent, int> insertNestedContent)
    {
        var textFrame = new TextFrame();

        var table = InitializeTable(model, textFrame, parentWidth);

        //Fix simple left ident at zero as default will not fit on the right for horizontal content stack
        table.Rows.LeftIndent = new Unit(0);
        // With no columns there is nothing to place, so an empty frame is returned.
        if (table.Columns.Count == 0)
        {
            return textFrame;
        }

        // All columns share one width, so the first column's width applies to every nested item.
        var columnWidth = table.Columns[0].Width;
        var horizontalRow = table.AddRow();
        // NaN means no fixed height, and the row then grows with its content.
        if (!double.IsNaN(model.HeightInches))
        {
            horizontalRow.HeightRule = RowHeightRule.Exactly;
            horizontalRow.Height = Unit.FromInch(model.HeightInches);
        }

        // The content count must not exceed the column count, or the row indexer has no cell for
        // the extra items.
        for (var i = 0; i < model.Content.Count; i++)
        {
            var nestedContent = model.Content[i];
            var cell = horizontalRow[i];
            insertNestedContent(cell, columnWidth, nestedContent, i);
        }

        //Must set the height to ensure bottom borders render correctly.
        textFrame.Height = Unit.FromPoint(GetTableContentArea(table).Height.Point);
        return textFrame;
    }

    /// <summary>
    /// Row cells fill columns left to right. A row with more cells than ColumnCount has no cell for
    /// the extra ones.
    /// </summary>
    public static TextFrame GenerateTable(TableModel model, Unit parentWidth)
    {
        var textFrame = new TextFrame();
        var table = InitializeTable(model, textFrame, parentWidth);

        foreach (var rowModel in model.Rows)
        {
            var row = table.AddRow();
            //Enable row-level borders (otherwise need to enable by each cell)
            //See https://forum.pdfsharp.net/viewtopic.php?p=10845&hilit=pdfsharp+rowformat+cell+borders+ignore#p10845
            row.HeadingFormat = rowModel.IsHeader;
            AddRowContent(row, rowModel);
        }

        return textFrame;
    }

    private static Table InitializeTable(ITableBasedContent model, TextFrame container, Unit parentWidth)
    {
        container.MarginTop = model.Margins.Top;
        container.MarginBottom = model.Margins.Bottom;
        container.MarginLeft = model.Margins.Left;
        container.MarginRight = model.Margins.Right;

        var table = container.AddTable();
        SetBorders(table.Borders, model.Border);
        SetFontFormatting(table.Format.Font, model.Font, false);
        var stackMargin = container.MarginLeft + container.MarginRight;
        // Subtracts the border width and the frame's side margins so the table fits inside the
        // parent width. Column widths are then split evenly.
        var tableWidth = parentWidth - table.Borders.Width - stackMargin;
        var columnWidth = tableWidth / model.ColumnCount;
        container.Width = tableWidth;

        for (var i = 0; i < model.ColumnCount; i++)
        {
            table.AddColumn(columnWidth);
        }

        return table;
    }

    private static void AddRowContent(Row row, RowModel model)
    {
        SetFontFormatting(row.Format.Font, model.Font, false);
        // NaN leaves the row height automatic. A value sets only a minimum, so content can still
        // make the row taller.
        if (!double.IsNaN(model.MinHeightPoints))
        {
            row.HeightRule = RowHeightRule.AtLeast;
            row.Height = Unit.FromPoint(model.MinHeightPoints);
        }

        for (var i = 0; i < model.Cells.Count; i++)
        {
            var cell = model.Cells[i];
            row[i].Add(GenerateParagraph(cell));
        }
    }

    /// <summary>
    /// Draws the image at the area's origin offset by its margins. The image source is asked for a
    /// stream sized to the area left inside the margins.
    /// </summary>
    public static void GenerateImage(ImageModel imageModel, XGraphics gfx, ContentArea area)
    {
        XUnit imageWidth = area.Width - (imageModel.Margins.LeftPt + imageModel.Margins.RightPt);
        XUnit imageHeight = area.Height - (imageModel.Margins.TopPt + imageModel.Margins.BottomPt);
        var xPos = area.X + imageModel.Margins.LeftPt;
        var yPos = area.Y + imageModel.Margins.TopPt;

        using (var imageStream = imageModel.ImageSource.GetImageStream(imageWidth.Inch, imageHeight.Inch))
        {
            // XImage reads from the stream's current position; sources may leave it at the end.
            imageStream.Position = 0;
            var xImage = XImage.FromStream(() => imageStream);
            gfx.DrawImage(xImage, new XPoint(xPos, yPos));
        }
    }

    /// <summary>
    /// Without the default flag, only the color and size the model sets are applied, and unset ones
    /// are left to inherit from the enclosing style.
    /// </summary>
    public static void SetFontFormatting(Font pdfSharpFont, FontModel fontConfig, bool shouldApplyDefaultConfig)
    {
        if (shouldApplyDefaultConfig || fontConfig.Color != null)
        {
            var color = fontConfig.Color ?? FontModel.DefaultColor;
            pdfSharpFont.Color = color.ToPdfSharpColor();
        }

        if (shouldApplyDefaultConfig || fontConfig.Size != null)
        { 
            // Compensate for spacing mismatched between migradoc and actual size of rendered font
            // This is an ugly hack and hopefully something we can deprecate in the future
            const double sizeCompensationCoefficient = .85;
            
            var size = fontConfig.Size ?? FontModel.DefaultSize;
            // Every font size is scaled to 85 percent. For example, a 12 pt model size renders at
            // 10.2 pt.
            pdfSharpFont.Size = Unit.FromPoint(size * sizeCompensationCoefficient);
        }
    }

    public static void SetBorders(MigraDocCore.DocumentObjectModel.Borders borders, BorderModel borderConfig)
    {
        borders.Width = Unit.FromPoint(borderConfig.Width);
        borders.Color = borderConfig.Color.ToPdfSharpColor();
    }

    public static void SetMargins(ParagraphFormat format, MarginsModel margins)
    {
        format.SpaceBefore = margins.Top;
        format.SpaceAfter = margins.Bottom;
        format.LeftIndent = margins.Left;
        format.RightIndent = margins.Right;
    }
}
