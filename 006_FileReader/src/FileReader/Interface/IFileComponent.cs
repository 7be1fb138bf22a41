using FileReader.Shpf.Enums;

namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading a Component Object from a FileTrial.
/// </summary>
public interface IFileComponent
{
    /// <summary>
    /// Gets the unique identifier for the component.
    /// </summary>
    Guid Guid { get; }

    /// <summary>
    /// Gets the Sensor ID for this component(The -1 ID is reserved for non Sensor Components)
    /// </summary>
    int SensorId { get; }

    /// <summary>
    /// Get the hardware type of this sensor, if you ask for Type 10 and call HasInformationFor(10,_) this would be <b>true</b>
    /// </summary>
    int Type { get; }

    /// <summary>
    /// Gets the mode id of this component.
    /// <para>Example: If this component is an EMG, the possible values for Mode ID would be [100,150,225,370]</para>
    /// </summary>
    int ModeId { get; }

    /// <summary>
    /// Gets the Sensor number used inside of Radio Transmission.
    /// </summary>
    int SensorNumber { get; }

    /// <summary>
    /// Gets the Source of this component. Indicating whether it should be the Host or the Client.
    /// </summary>
    ComponentSource Source { get; }

    /// <summary>
    /// If the Sensor has DIO Signals then this value is the channels where they come from.
    /// <para>A value of <see cref="Byte.MaxValue"/> means that the DIO Signals are not attached to any value.</para>
    /// </summary>
    byte DIOSettings { get; }

    /// <summary>
    /// Gets the name of the component. This is the name produced by the recording software.
    /// <para>Example: Avanti Trigno IM EMG Sensor</para>
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the firmware of the component. This is the firmware that was reported by the component.
    /// </summary>
    string Firmware { get; }

    /// <summary>
    /// Gets the channels that can be found on a specific component.
    /// </summary>
    IEnumerable<IFileChannel> FileChannels { get; }
}
