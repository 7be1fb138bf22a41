/*
 * Report comparison kinds, each pinned to an explicit integer from 0 to 6.
 */
namespace Evrelix.FileReader.ReportLayout.Enums;

public enum ComparisonType
{
    Subtraction = 0,
    Division = 1,
    PercentDifference = 2,
    Asymmetry = 3,
    PearsonCoActivation = 4,
    AucCoActivation = 5,
	CoActivationRatio = 6
}
