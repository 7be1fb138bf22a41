/*
 * Event data holding a sensor id, its TrignoSensorType and a ParsedSampleModeModel, all set once
 * in the constructor and read-only afterwards.
 */
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using System;

namespace TrignoControlUtility_API.Utility.TrignoRf.EventArguments
{
    internal class ApplyConfigurationToAllEventArgs : EventArgs
    {
        #region Constructors

        public ApplyConfigurationToAllEventArgs(int sourceSensorId, TrignoSensorType sensorType, ParsedSampleModeModel mode)
        {
            Mode = mode;
            SensorType = sensorType;
            SourceSensorId = sourceSensorId;
        }

        #endregion

        #region Properties

        public ParsedSampleModeModel Mode { get; }

        public TrignoSensorType SensorType { get; }

        public int SourceSensorId { get; }

        #endregion
    }
}
