using System.ComponentModel;

using IxdaVik.Commands;

namespace TrignoControlUtility_API.Bridge.Common
{
    /// <summary>
    /// Provides properties to access Trigno Sensor Channel attributes.
    /// </summary>
    public interface ISensorChannelBridge : INotifyPropertyChanged
    {
        /// <summary>
        /// User-editable name; DefaultName keeps the original.
        /// </summary>
        string Name { get; set; }       // User defined name
        double SampleRate { get; }    // Sample rate
        string Type { get; }        // Type(EMG, ACC)
        string Units { get; }       // Unit(mV, G)
        /// <summary>
        /// Whether this channel's data should be collected.
        /// </summary>
        bool IsActive { get; set; }     // If the sensor should be collected

        /// <summary>
        /// If the sensor can be calibrated.
        /// </summary>
        public bool IsEditable { get; }

        /// <summary>
        /// If collecting this data would cause a change in the sensor's sample rate.
        /// </summary>
        public bool IsTransformChannel { get; }
        public string DefaultName { get; }
        /// <summary>
        /// Name used to match channels to calibration data.
        /// </summary>
        public string InternalName { get; }
    }
}
