using FileReader.Shpf.Enums;

namespace FileReader.Shpf.Builder.Interfaces;
/// <summary>
/// Builder informer, used to "Build" a Channel and pass it back to a Component Builder.
/// </summary>
public interface IShpfChannelBuilder
{
    /// <summary>
    /// Sets the unique identifier for the channel.
    /// </summary>
    Guid Guid { set; }

    /// <summary>
    /// Sets the origin of the channel. This is based off of it's position in the data stream.
    /// </summary>
    ChannelOrigin Origin { set; }

    /// <summary>
    /// Sets the local channel number of the CHANNEL.
    /// </summary>
    byte LocalChannelNumber { set; }

    /// <summary>
    /// Sets the Channel Type, Indicating whether the information being
    /// read from this channel is an Angle, EMG, IMU, etc.
    /// </summary>
    ChannelType ChannelType { set; }

    /// <summary>
    /// Sets the initial offset for the channel.
    /// If <see cref="ChannelTiming"/>is<see cref="ChannelTiming.Variable"/>This
    /// is not valid and will be forced to 0.
    ///<para>Example: EMG we would expect ot have an offset of 0, while IMU sensors would need to specify an offset of how many samples in a frame there are before this channel was read in.</para>
    /// </summary>
    double InitialOffset { set; }

    /// <summary>
    /// Sets the timing for the channel.
    /// A Channel can either be fixed,variable, or have no timing information.
    /// </summary>
    ChannelTiming ChannelTiming { set; }

    /// <summary>
    /// Sets the units for this channel.
    /// </summary>
    Unit Units { set; }

    /// <summary>
    /// Sets the minimum value that this channel can be.
    /// </summary>
    double RangeMin { set; }

    /// <summary>
    /// Sets the maximum value that this channel can be.
    /// </summary>
    double RangeMax { set; }

    /// <summary>
    ///  Sets sample rate of this channel
    /// </summary>
    double SampleRate { set; }

    /// <summary>
    /// Sets wether this channel should be displayed to the user.
    /// </summary>
    bool DisplayChannel { set; }

    /// <summary>
    /// Sets wether this channel had it's recording saved to a file.
    /// <b>If this is false then all data is lost.</b>
    /// </summary>
    bool LogThisChannel { set; }

    /// <summary>
    /// Sets the number of samples this channel contributes to each frame. The frame reader uses it
    /// to know how many bytes to read or skip.
    /// </summary>
    int SamplesPerFrame { set; }

    /// <summary>
    /// Sets the name of the channel. Which defaults to InternalName if not provided.
    /// <para>Example: IM EMG</para>
    /// <para>Example: Evrelix Trigno Avanti IMU (X Acceleration)</para>
    /// </summary>
    string Name { set; }

    /// <summary>
    /// Sets the name of the channel donated by the Developer.
    /// <para>Example: EMG 4</para>
    /// <para>Example: Avanti 5-3</para>
    /// </summary>
    string InternalName { set; }
}
