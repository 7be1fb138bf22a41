/*
 * Describes one calibration type for display: the helper's text for the type, plus an explanatory
 * resource text. Only Collected and Manual have an entry in the table. Any other type, such as
 * MVC, gets null TypeInfo, which makes IsInfoVisible false.
 */
using System.Collections.Generic;
using BrariRel.Utility.Enums;

namespace BrariRel.ViewModel.Calibrations;

internal class CalibrationTypeViewModel
{
    private readonly CalibrationTypeHelper _calibrationTypeHelper = new CalibrationTypeHelper();

    private static readonly IReadOnlyDictionary<CalibrationType, string> _typeInfo = new Dictionary<CalibrationType, string>
    {
        { CalibrationType.Collected, Evrelix.CalibrationModule.Properties.Resources.InputValuesAreCalculatedBasedOnCalibrationStreams },
        { CalibrationType.Manual, Evrelix.CalibrationModule.Properties.Resources.InputValuesAreManuallyEntered }
    };

    public CalibrationTypeViewModel(CalibrationType type)
    {
        TypeName = _calibrationTypeHelper.ToString(type);
        Type = type;
        // The lookup falls back to null instead of throwing for types missing from the table.
        TypeInfo = _typeInfo.ContainsKey(type) ? _typeInfo[type] : null;
    }

    public string TypeName { get; }

    public CalibrationType Type { get; }

    public string? TypeInfo { get; }

    public bool IsInfoVisible => TypeInfo != null;
}
