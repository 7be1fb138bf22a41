using MigraDoc.DocumentObjectModel;
using PdfSharp.Drawing;

namespace Evrelix.FileUtility.File_Writers.Pdf;

/// <summary>
/// A rectangle in points that image drawing uses for placement and size.
/// </summary>
internal class ContentArea
{
    public ContentArea(XUnitPt x, XUnitPt y, XUnitPt height, XUnitPt width)
    {
        X = x;
        Y = y;
        Height = height;
        Width = width;
    }

    public XUnitPt X { get; }

    public XUnitPt Y { get; }

    public XUnitPt Height { get; }

    public XUnitPt Width { get; }

    /// <summary>
    /// Converts through inches so MigraDoc units of any kind map to the same point value.
    /// </summary>
    public static XUnitPt ToPtUnit(Unit u) =>
        XUnitPt.FromInch(u.Inch);
}
