/*
 * Page layout whose content is a plain sequence of paragraph models.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;

namespace Evrelix.FileUtility.File_Writers.Pdf;

public interface IFreeformPageLayout : IPageLayout
{
  IEnumerable<ParagraphModel> Content { get; }
}
