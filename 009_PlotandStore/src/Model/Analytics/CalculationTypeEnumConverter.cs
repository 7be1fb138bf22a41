using System.Collections.Generic;
using IxdaVik.Enums;
using Plot_and_Store.Properties;

namespace Plot_and_Store.Model.Analytics;

/// <summary>
/// Converts <see cref="CalculationType"/> to a human-readable string, for use in report layout UI and PDF generation.
/// </summary>
public class CalculationTypeEnumConverter : EnumHelper<CalculationType>
{
    /// <summary>
    /// Supplies the format strings with a {0} slot into which the between-cycles name is inserted.
    /// </summary>
    private StartCalculationTypeEnumConverter _startConverter = new();

    /// <summary>
    /// Converts the given calculation type, as well as SPC or Cycle Point information, to a user-readable string that 
    /// concatenates those values according to the UX guidelines.
    /// </summary>
    /// <param name="withinCycle">The type of calculation being done within each cycle.</param>
    /// <param name="betweenCycles">The type of calculation being done between cycles.</param>
    /// <param name="cyclePoint">Whether cycle points are in use. If true, the value of <paramref name="betweenCycles"/> will not be used.</param>
    /// <returns>The properly-formatted string corresponding to the given values.</returns>
    public string ConvertToDefaultDisplayString(CalculationType withinCycle, CalculationType betweenCycles,
        bool cyclePoint) =>
        cyclePoint
            ? string.Format(Resources._0Of1Cycle, ToString(withinCycle), ToString(betweenCycles))
            : string.Format(_startConverter.ToString(withinCycle), ToString(betweenCycles));


    /// <summary>
    /// Covers every calculation type used here, including TimeToPeak and Threshold, so ToString
    /// needs no fallback for these.
    /// </summary>
    protected override Dictionary<CalculationType, string> Conversions { get; } = new()
    {
        { CalculationType.Min, Resources.Min },
        { CalculationType.Max, Resources.Max },
        { CalculationType.Average, Resources.Average },
        { CalculationType.StandardDeviation, Resources.StandardDeviation },
        { CalculationType.PeakValueIndex, Resources.PeakValueIndex },
        { CalculationType.TimeToPeak, Resources.TimeToPeak },
        { CalculationType.Integral, Resources.Integral },
        { CalculationType.Sum, Resources.Sum },
        { CalculationType.Threshold, Resources.ThresholdCalculationType },
    };
}
