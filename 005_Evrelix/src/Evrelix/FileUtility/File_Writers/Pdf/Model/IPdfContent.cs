namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

/// <summary>
/// Content that can be placed in a cell of a PDF page.
/// </summary>
public interface IPdfContent
{
}
