/*
 * Names one page and ties it to its template input and to the generated report data that fills it;
 * all three are set once in the constructor.
 */
namespace Evrelix.FileReader.ReportLayout.Input;

public class PageInput
{
    public int Version { get; } = 1;

    public PageInput(string pageName, TemplateInput template, GeneratedReportData pageContent)
    {
        PageName = pageName;
        Template = template;
        PageContent = pageContent;
    }

    public string PageName { get; }
    public TemplateInput Template { get; }
    public GeneratedReportData PageContent { get; }
}
