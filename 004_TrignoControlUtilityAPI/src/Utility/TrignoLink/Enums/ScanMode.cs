/*
 * Scan mode settings, from 0 for ANT to 3 for Reliable.
 */
namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    public enum ScanMode
    {
        ANT,
        BLE,
        LowLatency,
        Reliable
    }
}
