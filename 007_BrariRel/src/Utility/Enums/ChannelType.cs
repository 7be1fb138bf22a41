using BrariRel.Model;

namespace BrariRel.Utility.Enums
{
    /// <summary>
    /// Type representing the type of channel to be calibrated
    /// based on the data it will receive from the sensor.
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// Unknown/unset channel type
        /// </summary>
        Error,

        /// <summary>
        /// EMG: surface muscle signal channel
        /// (any 100 - 4000 Hz IM will be treated as EMG)
        /// </summary>
        EMG,

        /// <summary>
        /// RMS: amplitude smoothing channel
        /// (any 28 - 1222 Hz IM will treated as RMS)
        /// </summary>
        RMS,

        /// <summary>
        /// Analog: externally collected data channel
        /// (any Analog Input channels, or any 0 Hz IM
        /// values will be treated as analog)
        /// </summary>
        Analog,
    }
}
