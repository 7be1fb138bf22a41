/*
 * Maps calculation types read from report-layout files onto the application's own CalculationType,
 * giving EnumHelper a nine-entry table.
 */
using System.Collections.Generic;
using IxdaVik.Enums;
using FileReaderCalculationType = Evrelix.FileReader.ReportLayout.Enums.CalculationType;

namespace Plot_and_Store.Model.Analytics;

public class FileUtilityCalculationTypeEnumConverter : EnumHelper<FileReaderCalculationType, CalculationType>
{
    /// <summary>
    /// Each entry pairs members with the same name, including TimeToPeak and Threshold, which the
    /// signals mapping lacks; a member added to the file-reader enum needs its own row here to be
    /// converted.
    /// </summary>
    protected override Dictionary<FileReaderCalculationType, CalculationType> Conversions { get; } = new()
    {
        { FileReaderCalculationType.Min, CalculationType.Min },
        { FileReaderCalculationType.Max, CalculationType.Max },
        { FileReaderCalculationType.Average, CalculationType.Average },
        { FileReaderCalculationType.StandardDeviation, CalculationType.StandardDeviation },
        { FileReaderCalculationType.PeakValueIndex, CalculationType.PeakValueIndex },
        { FileReaderCalculationType.TimeToPeak, CalculationType.TimeToPeak },
        { FileReaderCalculationType.Integral, CalculationType.Integral },
        { FileReaderCalculationType.Sum, CalculationType.Sum },
        { FileReaderCalculationType.Threshold, CalculationType.Threshold },
    };
}
