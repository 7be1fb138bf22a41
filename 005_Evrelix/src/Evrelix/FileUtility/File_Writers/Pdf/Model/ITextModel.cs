namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

/// <summary>
/// A piece of a paragraph's text.
/// </summary>
public interface ITextModel
{
}
