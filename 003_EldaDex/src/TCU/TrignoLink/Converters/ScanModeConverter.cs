using SolmeLix.Utils.TrignoConfiguration;
using IxdaVik.Enums;
using System.Collections.Generic;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace EldaDex.TCU.TrignoLink.Converters;

/// <summary>
/// Maps a scan mode to the link transmission mode it sets; reading back goes through
/// LinkBridge.GetScanMode, which also takes the auto-adaptive mode.
/// </summary>
public class ScanModeConverter : EnumHelper<ScanMode, LINK_TRANSMISSION_MODE>
{
    protected override Dictionary<ScanMode, LINK_TRANSMISSION_MODE> Conversions { get; } = new()
    {
        { ScanMode.LowLatency, LINK_TRANSMISSION_MODE.NORMAL },
        { ScanMode.Reliable, LINK_TRANSMISSION_MODE.EXTRA_RANGE },
    };
}
