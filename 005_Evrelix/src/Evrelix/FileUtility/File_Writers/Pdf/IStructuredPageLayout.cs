/*
 * Page layout whose content is arranged as a single grid model.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;

namespace Evrelix.FileUtility.File_Writers.Pdf;

public interface IStructuredPageLayout : IPageLayout
{
  GridModel Content { get; }
}
