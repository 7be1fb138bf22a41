/*
 * BLE device kinds used to filter scans and type sensors; values run from 0 for Moxy to 11 for
 * Avanti.
 */
namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    public enum BLEType
    {
        Moxy,
        Dynamometer,
        PortableWorkout,
        VO2,
        HeartRate,
        Cadence,
        Speed,
        SpeedCadence,
        InsoleUnused,
        InsoleLeft,
        InsoleRight,
        Avanti
    }
}
