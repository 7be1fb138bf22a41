/*
 * Translates comparison types read from report-layout files into the metric model's comparison
 * types, one entry for each of seven same-named members.
 */
using System.Collections.Generic;
using Evrelix.FileReader.ReportLayout.Enums;
using IxdaVik.Enums;
using Plot_and_Store.Model.Analytics.Metric;
using ComparisonType = Evrelix.FileReader.ReportLayout.Enums.ComparisonType;

namespace Plot_and_Store.Model.Analytics;

/// <summary>
/// Through the alias above, a bare ComparisonType means the file-reader enum, while
/// Metric.ComparisonType is the application's own type; the alias keeps the two same-named enums
/// apart.
/// </summary>
public class FileUtilityComparisonTypeConverter : EnumHelper<ComparisonType, Metric.ComparisonType>
{
    protected override Dictionary<ComparisonType, Metric.ComparisonType> Conversions { get; } =
        new()
        {
            { ComparisonType.Subtraction, Metric.ComparisonType.Subtraction },
            { ComparisonType.Division, Metric.ComparisonType.Division },
            { ComparisonType.PercentDifference, Metric.ComparisonType.PercentDifference },
            { ComparisonType.Asymmetry, Metric.ComparisonType.Asymmetry },
            { ComparisonType.PearsonCoActivation, Metric.ComparisonType.PearsonCoActivation },
            { ComparisonType.AucCoActivation, Metric.ComparisonType.AucCoActivation },
            { ComparisonType.CoActivationRatio, Metric.ComparisonType.CoActivationRatio },
        };
}
