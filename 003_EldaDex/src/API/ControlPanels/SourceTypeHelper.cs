/*
 * Maps each SourceType to a display label, using localized resources for SIMULATED and UNDEFINED,
 * and hides SIMULATED, BT and UNDEFINED from the selectable choices.
 */
using SolmeLix.EvrelixDevices;
using IxdaVik.Enums;

namespace EldaDex.API.ControlPanels;

internal class SourceTypeHelper : EnumHelper<SourceType>
{
    protected override Dictionary<SourceType, string> Conversions { get; } = new()
    {
        { SourceType.SIMULATED, Properties.Resources.Simulated },
        { SourceType.BT, "BT" },
        { SourceType.MULTI_PROTOCOL_LINK, "Link" },
        { SourceType.RF, "RF" },
        { SourceType.UNDEFINED, Properties.Resources.Undefined }
    };

    protected override SourceType[] HiddenChoices { get; } = new SourceType[]{  SourceType.SIMULATED, SourceType.BT, SourceType.UNDEFINED };
}
