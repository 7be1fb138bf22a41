/*
 * Shared settings for table-based content: column count, border, font and margins.
 */
namespace Evrelix.FileUtility.File_Writers.Pdf.Model;
internal interface ITableBasedContent
{
  int ColumnCount { get; }

  BorderModel Border { get; }
  FontModel Font { get; }
  MarginsModel Margins { get; }
}
