/*
 * Holds a border's whole-number width and its color, which is black unless set.
 */
using System.Drawing;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class BorderModel
{
	public int Width { get; set; }
	public Color Color { get; set; } = Color.Black;
}
