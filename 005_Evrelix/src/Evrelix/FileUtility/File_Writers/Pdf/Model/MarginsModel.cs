namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

/// <summary>
/// All margins are in points; the Unit and XUnitPt views are converted from them each time they are
/// read.
/// </summary>
public class MarginsModel
{
	public double TopPoints { get; set; }
	public double BottomPoints { get; set; }
	public double LeftPoints { get; set; }
	public double RightPoints { get; set; }

	internal MigraDoc.DocumentObjectModel.Unit Top => MigraDoc.DocumentObjectModel.Unit.FromPoint(TopPoints);
	internal MigraDoc.DocumentObjectModel.Unit Bottom => MigraDoc.DocumentObjectModel.Unit.FromPoint(BottomPoints);
	internal MigraDoc.DocumentObjectModel.Unit Left => MigraDoc.DocumentObjectModel.Unit.FromPoint(LeftPoints);
	internal MigraDoc.DocumentObjectModel.Unit Right => MigraDoc.DocumentObjectModel.Unit.FromPoint(RightPoints);
	internal PdfSharp.Drawing.XUnitPt TopPt => PdfSharp.Drawing.XUnitPt.FromPoint(TopPoints);
	internal PdfSharp.Drawing.XUnitPt BottomPt => PdfSharp.Drawing.XUnitPt.FromPoint(BottomPoints);
	internal PdfSharp.Drawing.XUnitPt LeftPt => PdfSharp.Drawing.XUnitPt.FromPoint(LeftPoints);
	internal PdfSharp.Drawing.XUnitPt RightPt => PdfSharp.Drawing.XUnitPt.FromPoint(RightPoints);

	public void Set(double topPoints, double bottomPoints, double leftPoints, double rightPoints)
	{
		TopPoints = topPoints;
		BottomPoints = bottomPoints;
		LeftPoints = leftPoints;
		RightPoints = rightPoints;
	}

	/// <summary>
	/// Sets top and bottom to the first value, and left and right to the second.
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
	/// A new instance on every call, so changing it leaves other pages unaffected. Values are in
	/// points (72 per inch), e.g. 70pt is about 0.97in.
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
