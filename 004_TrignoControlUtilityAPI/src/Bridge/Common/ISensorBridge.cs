using System.Collections.Generic;
using System.ComponentModel;

using IxdaVik.Commands;

namespace TrignoControlUtility_API.Bridge.Common
{
    /// <summary>
    /// Interface representing a bridge for accessing a Trigno Sensor.
    /// </summary>
    public interface ISensorBridge : INotifyPropertyChanged
    {
        /// <summary>
        /// The identifier for this bridge object, can be used to
        /// reestablish this object after serialization.
        /// </summary>
        public Guid Id { get; }
        /// <summary>
        /// The sensor's default name.
        /// </summary>
        public string DefaultName { get; }
        /// <summary>
        /// The sensor's name.
        /// </summary>
        public string SensorName { get; set; }     // User defined name
        /// <summary>
        /// If the sensor should be considered for configuration.
        /// </summary>
        public bool IsSelected { get; set; }       // Whether to pair, sync, or stream the sensor

        /// <summary>
        /// The type of sensor
        /// </summary>
        public int SensorType { get; }            // Integer representing the enum type of the sensor

        /// <summary>
        /// A collection of Trigno Sensor Channel Identifiers.
        /// </summary>
        public IEnumerable<ISensorChannelBridge> SensorBridgeChannels { get; }
    }
}
