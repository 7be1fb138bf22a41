/*
 * Supplies a PDF image model whose image is loaded from a WPF application resource URI.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using System;
using System.IO;

namespace Plot_and_Store.Model.Analytics
{
    public class UriImageModel : ImageModel
    {
        public UriImageModel(Uri uri) : base(new UriImageSource(uri))
        {
            Uri = uri;
        }

        public Uri Uri { get; }

        private class UriImageSource : IImageSource
        {
            private readonly Uri _uri;

            public UriImageSource(Uri uri)
            {
                _uri = uri;
            }

            public Stream GetImageStream(double widthInches, double heightInches)
            {
                // The requested width and height are ignored, and each call opens the resource
                // stream again from the stored URI.
                return System.Windows.Application.GetResourceStream(_uri).Stream;
            }
        }
    }
}
