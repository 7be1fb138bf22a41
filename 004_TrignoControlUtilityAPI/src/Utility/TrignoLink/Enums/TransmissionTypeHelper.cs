/*
 * Gives fixed, non-localized short labels for the two TransmissionType values to the EnumHelper
 * base.
 */
using IxdaVik.Enums;

namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    public class TransmissionTypeHelper : EnumHelper<TransmissionType>
    {
        protected override Dictionary<TransmissionType, string> Conversions { get; } = new Dictionary<TransmissionType, string>
        {
            { TransmissionType.ANT, "ANT" },
            { TransmissionType.BLE, "BLE" }
        };
    }
}
