using BrariRel.Utility.Enums;

namespace BrariRel.Model.DataTransferObjects
{
    /// <summary>
    /// Represents a source of data that collects data
    /// from one or more channels.
    /// </summary>
    public interface ISensorModel
    {
        /// <summary>
        /// The ID number of the sensor.
        /// </summary>
        int SensorId { get; }

        /// <summary>
        /// The mode (if any) that the sensor is in (applicable with Maize and Avanti
        /// receivers only)
        /// </summary>
        int ModeNumber { get; }

        /// <summary>
        /// The type of the sensor
        /// </summary>
        SensorType Type { get; }

        /// <summary>
        /// The channels collecting data from the sensor.
        /// </summary>
        ChannelCollection Channels { get; }
    }

    /// <summary>
    /// Represents a stream of data that can be received by a 
    /// <see cref="CalibrationModel"/>.
    /// </summary>
    public interface IChannelModel
    {
        /// <summary>
        /// <para>
        /// The internal, unchangeable, unique identifier for the channel (e.g., is
        /// stable across different module runs on the same machine, but will not
        /// match the same ID on a different machine).
        /// </para>
        /// <para>Maps directly to ChannelInfo.InternalID in the API.</para>
        /// </summary>
        string InternalName { get; }

        /// <summary>
        /// <para>
        /// The type of channel being received.
        /// i.e. EMG, RMS, or Analog.
        /// </para>
        /// <para>Maps directly to ChannelInfo.ChanType in the API.</para>
        /// </summary>
        ChannelType ChannelType { get; }

        /// <summary>
        /// The index number of the channel as associated with its type in the API
        /// (e.g., among all channels that are Raw Channels, the 0th channel will be
        /// 'RAW00' and Analog's 0th channel will be 'AI00')
        /// </summary>
        int TypeIndex { get; }

        /// <summary>
        /// The rate at which the channel samples data
        /// </summary>
        double SampleRate { get; }

        /// <summary>
        /// The expected Unit of the input data collected (e.g., raw, rms, imu, and
        /// analog all have input units). Will be converted to the client's preferred
        /// units for output.
        /// </summary>
        Unit InputUnit { get; }
    }
}
