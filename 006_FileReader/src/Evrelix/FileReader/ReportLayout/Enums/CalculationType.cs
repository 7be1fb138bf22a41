/*
 * Report calculation kinds, each pinned to an explicit integer from 0 to 8.
 */
namespace Evrelix.FileReader.ReportLayout.Enums;

public enum CalculationType
{
	Min = 0,
	Max = 1,
	Average = 2,
	StandardDeviation = 3,
	PeakValueIndex = 4,
	TimeToPeak = 5,
	Integral = 6,
    Sum = 7,
    Threshold = 8,
}
