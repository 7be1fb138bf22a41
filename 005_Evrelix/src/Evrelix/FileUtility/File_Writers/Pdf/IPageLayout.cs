namespace Evrelix.FileUtility.File_Writers.Pdf;

public interface IPageLayout
{
  /// <summary>
  /// Information used to construct a whole-page header.
  /// Can be null if no header is required.
  /// </summary>
  HeaderInfo? HeaderContentInfo { get; }
}
