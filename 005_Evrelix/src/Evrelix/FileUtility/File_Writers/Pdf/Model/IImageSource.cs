/*
 * Returns image data as a stream, given a target width and height in inches.
 */
using System.IO;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;
public interface IImageSource
{
  Stream GetImageStream(double widthInches, double heightInches);
}
