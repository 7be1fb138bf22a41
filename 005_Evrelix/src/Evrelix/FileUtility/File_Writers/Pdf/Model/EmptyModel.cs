namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

/// <summary>
/// Use this model to indicate that content will be placed on this cell elsewhere
/// </summary>
public class EmptyModel : IPdfContent
{
}
