/*
 * Event data that carries the sensor bridge reported as paired; the sensor is fixed at
 * construction.
 */
using System;
using TrignoControlUtility_API.Bridge.TrignoRf;

namespace EldaDex.TCU.EventArguments;

public class SensorPairedEventArgs : EventArgs
{
    public SensorPairedEventArgs(IRfSensorBridge sensor)
    {
        Sensor = sensor;
    }

    public IRfSensorBridge Sensor { get; }
}
