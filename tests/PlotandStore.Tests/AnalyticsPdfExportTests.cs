using Evrelix.FileUtility.File_Writers.Pdf;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using Plot_and_Store.Model.Analytics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UglyToad.PdfPig;

namespace PlotandStore.Tests;

/// <summary>
/// The analytics window's PDF export: an AnalyticsPdfDocument written by 005's PdfWriter, twice in
/// one run, as the window does for each export.
/// </summary>
public class AnalyticsPdfExportTests
{
    // Like the program's logo (BlankImageModel) and plot images (PlotViewSource), the PNG is left
    // with the stream at its end.
    class PngAtEnd : IImageSource
    {
        public Stream GetImageStream(double widthInches, double heightInches)
        {
            var stream = new MemoryStream();
            new Image<Rgba32>(8, 4).SaveAsPng(stream);
            return stream;
        }
    }

    record ReportPage(HeaderInfo HeaderContentInfo, GridModel Content) : IStructuredPageLayout;

    [Fact]
    public void WritesAReportWithPlotAndLogoTwice()
    {
        var writer = new PdfWriter();
        foreach (var title in new[] { "Amplitude", "Symmetry" })
        {
            var grid = new GridModel(1, 1);
            grid.Set(0, 0, new ImageModel(new PngAtEnd()));
            var header = new HeaderInfo(new ImageModel(new PngAtEnd()), title, "Trial 1", "Ann", "Trial:", "Subject:");
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.pdf"));

            writer.Write(file, new AnalyticsPdfDocument("Trial 1", "", [new ReportPage(header, grid)]), languageCode: 1);

            using var pdf = PdfDocument.Open(file.FullName);
            Assert.Contains(title, pdf.GetPage(1).GetWords().Select(w => w.Text));
            file.Delete();
        }
    }
}
