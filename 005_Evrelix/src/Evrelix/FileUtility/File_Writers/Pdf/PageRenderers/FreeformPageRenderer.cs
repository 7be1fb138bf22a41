/*
 * Renders one free-flowing page model into the shared PdfSharp document by building a separate
 * MigraDoc document for it. Render sets up a section with font, margins and header, appends one
 * paragraph per content item, then lets PdfWriterUtils.RenderPages run the layout and pass the
 * range of newly added pages to the header image step. One page model can spill over several
 * PdfSharp pages.
 */
#region

using Evrelix.FileUtility.File_Writers.Pdf.Model;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PageSetup = MigraDocCore.DocumentObjectModel.PageSetup;
using Table = MigraDocCore.DocumentObjectModel.Tables.Table;

#endregion

namespace Evrelix.FileUtility.File_Writers.Pdf.PageRenderers;

internal class FreeformPageRenderer
{
    public void Render(IPdfDocument docModel, PdfSharpCore.Pdf.PdfDocument pdfSharpDocument, IFreeformPageLayout pageModel)
    {
        var freeformDocument = new MigraDocCore.DocumentObjectModel.Document();
        var section = PdfWriterUtils.InitializeSection(freeformDocument, docModel, pageModel);
        InsertContent(section, pageModel);
        // The lambda runs inside RenderPages between two page counts, so every page it adds falls
        // in the range that gets header images.
        PdfWriterUtils.RenderPages(pdfSharpDocument, section.PageSetup, pageModel, () => RenderFreeformDocument(pdfSharpDocument, freeformDocument));

    }

    private static void InsertContent(Section section, IFreeformPageLayout pageModel)
    {
        foreach (var paragraphModel in pageModel.Content)
        {
            section.Add(PdfWriterUtils.GenerateParagraph(paragraphModel));
        }
    }

    private static void RenderFreeformDocument(PdfSharpCore.Pdf.PdfDocument pdfSharpDocument, MigraDocCore.DocumentObjectModel.Document migraDocument)
    {
        var freeformRenderer = new DocumentRenderer(migraDocument);
        // PrepareDocument lays out the whole document first; the page count and the per-page info
        // below come from that layout.
        freeformRenderer.PrepareDocument();

        var freeformPageCount = freeformRenderer.FormattedDocument.PageCount;

        for (var freeformPageIndex = 0; freeformPageIndex < freeformPageCount; freeformPageIndex++)
        {
            // MigraDoc numbers formatted pages from 1, so loop index 0 renders page 1.
            var migradocPageNumber = freeformPageIndex + 1;
            var pdfSharpPage = pdfSharpDocument.AddPage();
            var freeformPageInfo = freeformRenderer.FormattedDocument.GetPageInfo(migradocPageNumber);

            // Each new PdfSharp page takes the width, height and orientation of the matching
            // formatted page.
            pdfSharpPage.Width = freeformPageInfo.Width;
            pdfSharpPage.Height = freeformPageInfo.Height;
            pdfSharpPage.Orientation = freeformPageInfo.Orientation;
            using var freeformGfx = XGraphics.FromPdfPage(pdfSharpPage);
            // Unicode text encoding, as MigraDoc's own PDF renderer sets it, so text beyond WinAnsi (Japanese, Chinese, Korean) is written as it is.
            freeformGfx.MUH = PdfSharpCore.Pdf.PdfFontEncoding.Unicode;
            freeformRenderer.RenderPage(freeformGfx, migradocPageNumber);
        }
    }
}
