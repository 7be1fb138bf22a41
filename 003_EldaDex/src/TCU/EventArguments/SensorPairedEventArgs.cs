using EldaDex.TCU.TrignoRf;
using System;

namespace EldaDex.TCU.EventArguments;

public class SensorPairedEventArgs : EventArgs
{
    public SensorPairedEventArgs(RfSensorBridge sensor)
    {
        Sensor = sensor;
    }

    public RfSensorBridge Sensor { get; }
}
