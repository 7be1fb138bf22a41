/*
 * Stores the four margins of a page or a content block as point values and exposes them as
 * MigraDoc Unit and PdfSharpCore XUnit values for the two layout libraries. The Set overloads fill
 * all four sides at once from four, two or one value.
 */
namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

/// <summary>
/// All margins are in points; the Unit and XUnit views are converted from them each time they are
/// read.
/// </summary>
public class MarginsModel
{
	public double TopPoints { get; set; }
	public double BottomPoints { get; set; }
	public double LeftPoints { get; set; }
	public double RightPoints { get; set; }

	internal MigraDocCore.DocumentObjectModel.Unit Top => MigraDocCore.DocumentObjectModel.Unit.FromPoint(TopPoints);
	internal MigraDocCore.DocumentObjectModel.Unit Bottom => MigraDocCore.DocumentObjectModel.Unit.FromPoint(BottomPoints);
	internal MigraDocCore.DocumentObjectModel.Unit Left => MigraDocCore.DocumentObjectModel.Unit.FromPoint(LeftPoints);
	internal MigraDocCore.DocumentObjectModel.Unit Right => MigraDocCore.DocumentObjectModel.Unit.FromPoint(RightPoints);
	internal PdfSharpCore.Drawing.XUnit TopPt => PdfSharpCore.Drawing.XUnit.FromPoint(TopPoints);
	internal PdfSharpCore.Drawing.XUnit BottomPt => PdfSharpCore.Drawing.XUnit.FromPoint(BottomPoints);
	internal PdfSharpCore.Drawing.XUnit LeftPt => PdfSharpCore.Drawing.XUnit.FromPoint(LeftPoints);
	internal PdfSharpCore.Drawing.XUnit RightPt => PdfSharpCore.Drawing.XUnit.FromPoint(RightPoints);

	public void Set(double topPoints, double bottomPoints, double leftPoints, double rightPoints)
	{
		TopPoints = topPoints;
		BottomPoints = bottomPoints;
		LeftPoints = leftPoints;
		RightPoints = rightPoints;
	}

	/// <summary>
	/// Top and bottom share the first value, and left and right share the second: Set(10, 20) gives
	/// 10 pt top and bottom and 20 pt left and right.
	/// </summary>
	public void Set(double topBottomPoints, double leftRightPoints)
	{
		Set(topBottomPoints, topBottomPoints, leftRightPoints, leftRightPoints);
	}

	public void Set(double marginPoints)
	{
		Set(marginPoints, marginPoints, marginPoints, marginPoints);
	}

	/// <summary>
	/// Each call builds a new instance, so a caller can change the result without altering the
	/// defaults that later callers receive.
	/// </summary>
	public static MarginsModel GetPageDefault()
	{
		return new()
		{
			TopPoints = 36,
			BottomPoints = 56,
			LeftPoints = 70,
			RightPoints = 70,
		};
	}
}
