/*
 * Time filter kinds: the span-based filter is 0 and the reps-based filter is 1.
 */
namespace Evrelix.FileReader.ReportLayout.Input;

public enum TimeFilterType
{
	TimeSpanFilter = 0,
	RepsFilter = 1,
}
