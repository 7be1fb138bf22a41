/*
 * Top-level result of reading a layout file: the list of its pages, kept as given.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class ReportLayoutFile
    {
        public int Version { get; } = 1;

        public ReportLayoutFile(IReadOnlyList<PageLayout> pages)
        {
            this.Pages = pages;
        }

        public IReadOnlyList<PageLayout> Pages { get; }
    }
}
