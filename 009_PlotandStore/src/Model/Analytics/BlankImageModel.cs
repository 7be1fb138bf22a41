/*
 * Supplies an image model whose source ignores the requested width and height and always produces
 * a 1x1 transparent PNG in a fresh MemoryStream.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Evrelix.FileUtility.File_Writers.Pdf.Model;

namespace Plot_and_Store.Model.Analytics;

internal class BlankImageModel : ImageModel
{
    public BlankImageModel() : base(new BlankImageGenerator()) { }

    private class BlankImageGenerator : IImageSource
    {
        public Stream GetImageStream(double widthInches, double heightInches)
        {
            int width = 1;
            int height = 1;
            var bitmap = new Bitmap(width, height);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // Each pixel is set to Color.Transparent, so the PNG has zero alpha whatever
                    // the new bitmap starts with.
                    bitmap.SetPixel(x, y, Color.Transparent);
                }
            }

            var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            return stream;
        }
    }
    
}
