using FileReader.Shpf.Enums;

namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading a Channel Object from a FileTrial.
/// </summary>
public interface IFileChannel
{
    /// <summary>
    /// Gets the unique identifier for the channel.
    /// </summary>
    Guid Guid { get; }

    /// <summary>
    /// Gets the origin of the channel. This is based off of it's position in the data stream.
    /// </summary>
    ChannelOrigin Origin { get; }

    /// <summary>
    /// Gets the local channel number of the CHANNEL.
    /// </summary>
    byte LocalChannelNumber { get; }

    /// <summary>
    /// Gets the Channel Type, Indicating whether the information being
    /// read from this channel is an Angle, EMG, IMU, etc.
    /// </summary>
    ChannelType ChannelType { get; }

    /// <summary>
    /// Gets the initial offset for the channel.
    /// If <see cref="ChannelTiming"/>is<see cref="ChannelTiming.Variable"/>This
    /// is not valid and will be forced to 0.
    ///<para>Example: EMG we would expect ot have an offset of 0, while IMU sensors would need to specify an offset of how many samples in a frame there are before this channel was read in.</para>
    /// </summary>
    double InitialOffset { get; }

    /// <summary>
    /// Gets the timing for the channel.
    /// A Channel can either be fixed,variable, or have no timing information.
    /// </summary>
    ChannelTiming ChannelTiming { get; }

    /// <summary>
    /// Gets the units for this channel.
    /// </summary>
    Unit Units { get; }

    /// <summary>
    /// Gets the minimum value that this channel can be.
    /// </summary>
    double RangeMin { get; }

    /// <summary>
    /// Gets the maximum value that this channel can be.
    /// </summary>
    double RangeMax { get; }

    /// <summary>
    ///  Gets sample rate of this channel
    /// </summary>
    double SampleRate { get; }

    /// <summary>
    /// Gets wether this channel should be displayed to the user.
    /// </summary>
    bool DisplayChannel { get; }

    /// <summary>
    /// Gets wether this channel had it's recording saved to a file.
    /// <b>If this is false then all data is lost.</b>
    /// </summary>
    bool LogThisChannel { get; }

    /// <summary>
    /// The number of samples this channel contributes to each frame of the data stream.
    /// </summary>
    int SamplesPerFrame { get; }

    /// <summary>
    /// Gets the name of the channel. Which defaults to InternalName if not provided.
    /// <para>Example: IM EMG</para>
    /// <para>Example: Evrelix Trigno Avanti IMU (X Acceleration)</para>
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the name of the channel donated by the Developer.
    /// <para>Example: EMG 4</para>
    /// <para>Example: Avanti 5-3</para>
    /// </summary>
    string InternalName { get; }
}
