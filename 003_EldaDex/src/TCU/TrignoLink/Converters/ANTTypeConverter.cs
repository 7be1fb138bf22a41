/*
 * Gives the generic enum helper base the table it converts with, pairing each ANT device type of
 * the control utility with the device SDK's value.
 */
using SolmeLix.Utils.TrignoConfiguration;
using IxdaVik.Enums;
using System.Collections.Generic;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace EldaDex.TCU.TrignoLink.Converters;

/// <summary>
/// Maps the control utility's ANT device types to the device SDK's.
/// </summary>
public class ANTTypeConverter : EnumHelper<ANTType, ANT_DEVICE_TYPE>
{
    /// <summary>
    /// Seven entries, each value used once on each side. A new device type has to be added here as
    /// a pair.
    /// </summary>
    protected override Dictionary<ANTType, ANT_DEVICE_TYPE> Conversions { get; } = new()
    {
        { ANTType.Any, ANT_DEVICE_TYPE.ANY },
        { ANTType.BikePower, ANT_DEVICE_TYPE.BIKE_POWER },
        { ANTType.Moxy, ANT_DEVICE_TYPE.MOXY },
        { ANTType.HeartRate, ANT_DEVICE_TYPE.HEART_RATE },
        { ANTType.SpeedCadence, ANT_DEVICE_TYPE.SPEED_CADENCE },
        { ANTType.Cadence, ANT_DEVICE_TYPE.CADENCE },
        { ANTType.Speed, ANT_DEVICE_TYPE.SPEED },
    };
}
