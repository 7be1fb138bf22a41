/*
 * Gives fixed, non-localized display text for the two ScanMode values to the EnumHelper base.
 */
using IxdaVik.Enums;

namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    public class ScanModeHelper : EnumHelper<ScanMode>
    {
        protected override Dictionary<ScanMode, string> Conversions { get; } = new Dictionary<ScanMode, string>
        {
            { ScanMode.ANT, "ANT+" },
            { ScanMode.BLE, "Bluetooth" }
        };
    }
}
