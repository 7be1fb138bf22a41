/*
 * ANT device kinds used to filter scans; Any is 0.
 */
namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    public enum ANTType
    {
        Any,
        BikePower,
        Moxy,
        HeartRate,
        SpeedCadence,
        Cadence,
        Speed
    }
}
