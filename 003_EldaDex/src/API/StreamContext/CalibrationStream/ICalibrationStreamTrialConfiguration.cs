/*
 * Settings for a calibration stream trial: the calibration type, the sensor, channel ids as bridge
 * id and data index pairs, and a channel map, plus inherited length and delay.
 */
using System.Collections.Generic;

using SolmeLix.Components.TrignoRf;

using BrariRel.Utility.Enums;

using EldaDex.API.StreamContext.TrialConfiguration;

namespace EldaDex.API.StreamContext.CalibrationStream;

public interface ICalibrationStreamTrialConfiguration : ITimedTrialConfiguration, IDelayedTrialConfiguration
{
    CalibrationType CalibrationType { get; }
    SensorTrignoRf Sensor { get; }
    IEnumerable<(string bridgeId, int dataIndex)> ChannelIds { get; }
    CalibrationChannelMap CalibrationChannelMap { get; }
}
