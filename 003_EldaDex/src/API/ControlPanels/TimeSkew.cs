/*
 * Holds one source type's skew as editable text, with a display label from SourceTypeHelper. It
 * reports a validation message while that text is not an integer.
 */
using SolmeLix.EvrelixDevices;
using IxdaVik.BaseClasses;

namespace EldaDex.API.ControlPanels;

internal class TimeSkew(SourceType sourceType, int initialSkew = 0) : ValidateUserInputBase
{
    private static readonly SourceTypeHelper _sourceTypeHelper = new();

    public string SourceTypeString { get; } = _sourceTypeHelper.ToString(sourceType);

    public SourceType SourceType { get; } = sourceType;

    private string _skewString = initialSkew.ToString();
    public string SkewString
    {
        get => _skewString;
        set => SetProperty(ref _skewString, value);
    }

    protected override string ValidateProperty(string propertyName)
    {
        // Text that is not an integer yields the NotAnInteger resource, while valid text and all
        // other properties yield an empty string, meaning no error.
        return propertyName switch
        {
            nameof(SkewString) => !int.TryParse(SkewString, out var _) ? Properties.Resources.NotAnInteger : "",
            _ => ""
        };
    }
}
