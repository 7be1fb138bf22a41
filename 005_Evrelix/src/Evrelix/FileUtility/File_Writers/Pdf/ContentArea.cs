/*
 * Holds a fixed rectangle in PdfSharp units for drawing into a page region; the constructor takes
 * height before width.
 */
using MigraDocCore.DocumentObjectModel;
using PdfSharpCore.Drawing;

namespace Evrelix.FileUtility.File_Writers.Pdf;

internal class ContentArea
{
    public ContentArea(XUnit x, XUnit y, XUnit height, XUnit width)
    {
        X = x;
        Y = y;
        Height = height;
        Width = width;
    }

    public XUnit X { get; }

    public XUnit Y { get; }

    public XUnit Height { get; }

    public XUnit Width { get; }

    /// <summary>
    /// Converts a MigraDoc Unit to an XUnit by way of its inch value.
    /// </summary>
    public static XUnit ToPtUnit(Unit u) =>
        XUnit.FromInch(u.Inch);
}
