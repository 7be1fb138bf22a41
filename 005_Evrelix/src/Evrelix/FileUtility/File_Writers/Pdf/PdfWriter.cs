/*
 * Writes a page-model document to a PDF file with PdfSharpCore. Write installs the font resolver
 * once, copies title, subject, author and keywords into the PDF info, then hands each page model
 * in order to the structured or freeform renderer by its layout type. Both renderers append pages
 * to one shared PdfSharp document, which is saved at the end.
 */
#region

using Evrelix.FileUtility.File_Writers.Pdf.PageRenderers;
using MigraDocCore.DocumentObjectModel;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;
using Evrelix.FileUtility.File_Writers.Pdf.Utility;
using static System.Net.Mime.MediaTypeNames;

#endregion

namespace Evrelix.FileUtility.File_Writers.Pdf;

public class PdfWriter
{
    private readonly StructuredPageRenderer _structuredPageRenderer = new();
    private readonly FreeformPageRenderer _freeformPageRenderer = new();

    public void Write(FileInfo filePath, IPdfDocument docModel, int languageCode)
    {
        // GlobalFontSettings is process-wide and PdfSharpCore refuses a new resolver once a font was
        // used, so the first write's language code (the one the program runs with) sets it once.
        if (GlobalFontSettings.FontResolver is not NotoSansFontResolver)
        {
            GlobalFontSettings.FontResolver = new NotoSansFontResolver(languageCode);
        }

        var pdfSharpDocument = new PdfSharpCore.Pdf.PdfDocument();
        SetDocumentMetadata(pdfSharpDocument, docModel);

        // Pages are appended in model order, and a freeform page model can add several PDF pages.
        foreach (var page in docModel.Pages)
        {
            switch (page)
            {
                case IStructuredPageLayout structuredPageModel:
                    _structuredPageRenderer.Render(docModel, pdfSharpDocument, structuredPageModel);
                    break;

                case IFreeformPageLayout freeformPageModel:
                    _freeformPageRenderer.Render(docModel, pdfSharpDocument, freeformPageModel);
                    break;

                // An unknown page type throws before Save, so no file is written for that call.
                default:
                    throw new InvalidOperationException($"Cannot render page of type {page.GetType()}");
            }
        }

        pdfSharpDocument.Save(filePath.FullName);
    }

    /// <summary>
    /// Null metadata values become empty strings.
    /// </summary>
    private static void SetDocumentMetadata(PdfSharpCore.Pdf.PdfDocument document, IPdfDocument docModel)
    {
        document.Info.Title = docModel.Title ?? string.Empty;
        document.Info.Subject = docModel.Subject ?? string.Empty;
        document.Info.Author = docModel.Author ?? string.Empty;
        document.Info.Keywords = docModel.Keywords ?? string.Empty;
    }
}
