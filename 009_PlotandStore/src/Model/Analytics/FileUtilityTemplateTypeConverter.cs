/*
 * Converts template types read from report-layout files into the view-model template types:
 * Amplitude, Cyclical, Symmetry and CoActivation.
 */
using System.Collections.Generic;
using IxdaVik.Enums;
using Plot_and_Store.ViewModel.Analytics;
using TemplateType = Evrelix.FileReader.ReportLayout.Enums.TemplateType;

namespace Plot_and_Store.Model.Analytics;

/// <summary>
/// The alias makes a bare TemplateType mean the file-reader enum, so the view-model type is written
/// fully qualified.
/// </summary>
public class FileUtilityTemplateTypeConverter : EnumHelper<TemplateType, Plot_and_Store.ViewModel.Analytics.TemplateType>
{
    protected override Dictionary<TemplateType, Plot_and_Store.ViewModel.Analytics.TemplateType> Conversions { get; } =
        new()
        {
            { TemplateType.Amplitude, Plot_and_Store.ViewModel.Analytics.TemplateType.Amplitude },
            { TemplateType.Cyclical, Plot_and_Store.ViewModel.Analytics.TemplateType.Cyclical },
            { TemplateType.Symmetry, Plot_and_Store.ViewModel.Analytics.TemplateType.Symmetry },
            { TemplateType.CoActivation, Plot_and_Store.ViewModel.Analytics.TemplateType.CoActivation },
        };
}
