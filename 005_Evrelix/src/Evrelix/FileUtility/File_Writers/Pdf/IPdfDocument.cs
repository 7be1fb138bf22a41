/*
 * Describes a whole PDF: metadata strings, margins, default font, header content margin and the
 * ordered, read-only list of page layouts.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using System.Collections.Generic;

namespace Evrelix.FileUtility.File_Writers.Pdf;

public interface IPdfDocument
{
  string Title { get; }
  string Subject { get; }
  string Author { get; }
  string Keywords { get; }
  MarginsModel DocumentMargins { get; }
  FontModel Font { get; }
  double HeaderContentMargin { get; }
  IReadOnlyList<IPageLayout> Pages { get; }
}
