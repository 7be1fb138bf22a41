/*
 * Gives the enum helper base the table that pairs the control utility's Bluetooth device types
 * with the device SDK's. BLESensorBridge uses it to turn a component's device type into a BLEType.
 */
using SolmeLix.Utils.TrignoConfiguration;
using IxdaVik.Enums;
using System.Collections.Generic;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace EldaDex.TCU.TrignoLink.Converters;

/// <summary>
/// Maps the control utility's Bluetooth device types to the device SDK's.
/// </summary>
public class BLETypeConverter : EnumHelper<BLEType, BT_DEVICE_TYPE>
{
    /// <summary>
    /// Twelve one-to-one pairs; the insole has three separate values (unused, left, right).
    /// </summary>
    protected override Dictionary<BLEType, BT_DEVICE_TYPE> Conversions { get; } = new()
    {
        { BLEType.Moxy, BT_DEVICE_TYPE.MOXY },
        { BLEType.Dynamometer, BT_DEVICE_TYPE.DYNAMOMETER },
        { BLEType.PortableWorkout, BT_DEVICE_TYPE.PORTABLE_WORKOUT },
        { BLEType.VO2, BT_DEVICE_TYPE.VO2 },
        { BLEType.HeartRate, BT_DEVICE_TYPE.HEART_RATE },
        { BLEType.Cadence, BT_DEVICE_TYPE.CADENCE },
        { BLEType.Speed, BT_DEVICE_TYPE.SPEED },
        { BLEType.SpeedCadence, BT_DEVICE_TYPE.SPEED_CADENCE },
        { BLEType.InsoleUnused, BT_DEVICE_TYPE.INSOLE_UNUSED },
        { BLEType.InsoleLeft, BT_DEVICE_TYPE.INSOLE_LEFT },
        { BLEType.InsoleRight, BT_DEVICE_TYPE.INSOLE_RIGHT },
        { BLEType.Avanti, BT_DEVICE_TYPE.AVANTI },
    };
}
