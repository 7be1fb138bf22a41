/*
 * Supplies the within-cycle labels that CalculationTypeEnumConverter uses as format strings,
 * filling them with the between-cycles label.
 */
using System.Collections.Generic;
using System.Linq;
using IxdaVik.Enums;
using Plot_and_Store.Properties;

namespace Plot_and_Store.Model.Analytics;

public class StartCalculationTypeEnumConverter : EnumHelper<CalculationType>
{
    private static readonly HashSet<CalculationType> _addOf = new()
    {
        CalculationType.StandardDeviation, CalculationType.Integral,
        CalculationType.Sum
    };

    /// <summary>
    /// TimeToPeak and Threshold have no entry here, while the plain-name table in
    /// CalculationTypeEnumConverter includes them.
    /// </summary>
    protected override Dictionary<CalculationType, string> Conversions { get; } = new()
    {
        { CalculationType.Min, Resources.Min0 },
        { CalculationType.Max, Resources.Max0 },
        { CalculationType.Average, Resources.Average0 },
        { CalculationType.StandardDeviation, Resources.StandardDeviationOf0 },
        { CalculationType.PeakValueIndex, Resources.PeakValueIndexOf0 },
        { CalculationType.Integral, Resources.IntegralOf0 },
        { CalculationType.Sum, Resources.SumOf0 },
    };
}
