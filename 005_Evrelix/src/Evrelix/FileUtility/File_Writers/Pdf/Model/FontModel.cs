/*
 * Holds a font size and color that stay null until set, plus static defaults of 12 and black.
 */
using System.Drawing;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class FontModel
{
	public double? Size { get; set; } = null;
	public Color? Color { get; set; } = null;

	public static double DefaultSize => 12;
	public static Color DefaultColor => System.Drawing.Color.Black;
}
