/*
 * Maps this library's text alignment values onto MigraDoc paragraph alignments for PDF output.
 */
using System;
using MigraDocCore.DocumentObjectModel;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model
{
    internal static class AlignmentExtensions
    {
        /// <summary>
        /// Any TextAlignment value outside the four listed members, such as an integer cast to the
        /// enum, throws NotImplementedException instead of falling back to a default.
        /// </summary>
        public static ParagraphAlignment ToMigraDoc(
            this TextAlignment alignment) =>
                alignment switch
                {
                    TextAlignment.Left => ParagraphAlignment.Left,
                    TextAlignment.Right => ParagraphAlignment.Right,
                    TextAlignment.Center => ParagraphAlignment.Center,
                    TextAlignment.Justify => ParagraphAlignment.Justify,
                    _ => throw new NotImplementedException(),
                };
    }
}
