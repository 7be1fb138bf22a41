/*
 * Supplies an IPdfDocument with an analytics report's title, subject, keywords and pages, all set
 * once in the constructor, with keywords defaulting to empty. Layout values are fixed for every
 * instance: default page margins, a black font of size 12 and a header-to-content margin of 15.
 */
using System.Collections.Generic;
using System.Drawing;
using Evrelix.FileUtility.File_Writers.Pdf;
using Evrelix.FileUtility.File_Writers.Pdf.Model;

namespace Plot_and_Store.Model.Analytics;

public class AnalyticsPdfDocument : IPdfDocument
{
    public AnalyticsPdfDocument(string title, string subject, IReadOnlyList<IPageLayout> pages, string keywords = "")
    {
        Title = title;
        Subject = subject;
        Pages = pages;
        Keywords = keywords;
    }

    public string Title { get; }
    public string Subject { get; }
    public string Keywords { get; }
    public string Author { get; } = "Example Biosignal Labs";

    public IReadOnlyList<IPageLayout> Pages { get; }
    
    public MarginsModel DocumentMargins { get; } = MarginsModel.GetPageDefault();
    public FontModel Font { get; } = new()
    {
        Color = Color.Black,
        Size = 12,
    };
    public double HeaderContentMargin { get; } = 15;
}
