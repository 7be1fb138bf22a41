/*
 * Writes a two-page PDF, a grid page and then a freeform page, and reads its words back with
 * PdfPig. PngSource returns the same 8 by 4 PNG whatever size is requested. Document supplies
 * fixed metadata, margins and font. The records implement the page layout interfaces with their
 * header and content.
 */
using Evrelix.FileUtility.File_Writers.Pdf;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UglyToad.PdfPig;

namespace FileUtility.Tests;

public class PdfWriterTests
{
    class PngSource : IImageSource
    {
        public Stream GetImageStream(double widthInches, double heightInches)
        {
            var stream = new MemoryStream();
            new Image<Rgba32>(8, 4).SaveAsPng(stream);
            // The stream is rewound, so whoever reads the image starts at its first byte.
            stream.Position = 0;
            return stream;
        }
    }

    record Document(IReadOnlyList<IPageLayout> Pages) : IPdfDocument
    {
        public string Title => "Report";
        public string Subject => "";
        public string Author => "";
        public string Keywords => "";
        public MarginsModel DocumentMargins => MarginsModel.GetPageDefault();
        public FontModel Font => new();
        public double HeaderContentMargin => 10;
    }

    record GridPage(HeaderInfo HeaderContentInfo, GridModel Content) : IStructuredPageLayout;
    record FreeformPage(HeaderInfo HeaderContentInfo, IEnumerable<ParagraphModel> Content) : IFreeformPageLayout;

    [Fact]
    public void WritesGridAndFreeformPagesWithTheirText()
    {
        var header = new HeaderInfo(new ImageModel(new PngSource()), "Squat report", "Trial 1", "Ann", "Trial", "Subject");
        // A 2 by 2 grid in which only the two diagonal cells are set.
        var grid = new GridModel(2, 2);
        grid.Set(0, 0, new ParagraphModel("Peak RMS 41.5"));
        grid.Set(1, 1, new ImageModel(new PngSource()));
        var path = new FileInfo(Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.pdf"));

        new PdfWriter().Write(path, new Document([
            new GridPage(header, grid),
            new FreeformPage(header, [new ParagraphModel("Notes on the second page")]),
        ]), languageCode: 1);

        using var pdf = PdfDocument.Open(path.FullName);
        Assert.Equal(2, pdf.NumberOfPages);
        // PdfPig numbers pages from 1. Joining the words with spaces lets multi-word phrases be
        // matched.
        string Words(int page) => string.Join(" ", pdf.GetPage(page).GetWords().Select(w => w.Text));
        Assert.Contains("Peak RMS 41.5", Words(1));
        // The header title is rendered on the page along with the grid content.
        Assert.Contains("Squat report", Words(1));
        Assert.Contains("Notes on the second page", Words(2));
    }
}
