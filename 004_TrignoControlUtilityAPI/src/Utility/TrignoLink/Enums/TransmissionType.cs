/*
 * Radio a link sensor uses: ANT is 0, BLE is 1.
 */
namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    public enum TransmissionType
    {
        ANT,
        BLE
    }
}
