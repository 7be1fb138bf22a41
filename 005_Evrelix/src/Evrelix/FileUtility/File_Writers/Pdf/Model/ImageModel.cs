/*
 * Pairs an image source, fixed at construction, with margins that can still be changed afterwards.
 */
using System.Text.Json.Serialization;

using MigraDocCore.DocumentObjectModel;

using PdfSharpCore.Drawing;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class ImageModel : IPdfContent
{
	public MarginsModel Margins { get; } = new();

	public ImageModel(IImageSource imageSource)
	{
		ImageSource = imageSource;
	}

	public IImageSource ImageSource { get; }
}
