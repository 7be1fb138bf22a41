/*
 * Holds a report's pages and notes. The given List is kept as is behind a read-only view, so later
 * changes the caller makes to that List still show through Pages.
 */
using System.Collections.Generic;

namespace Evrelix.FileReader.ReportLayout.Input;

public class ReportInput
{
    public int Version { get; } = 1;

    public ReportInput(List<PageInput> pages, string notes)
    {
        Pages = pages;
        Notes = notes;
    }

    public IReadOnlyList<PageInput> Pages { get; }
    public string Notes { get; }
}
