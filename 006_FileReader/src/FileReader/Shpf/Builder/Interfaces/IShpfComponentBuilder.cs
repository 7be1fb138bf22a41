using FileReader.Shpf.Enums;

namespace FileReader.Shpf.Builder.Interfaces;
/// <summary>
/// Builder informer, used to "Build" a Component and pass it back to a File Builder.
/// </summary>
public interface IShpfComponentBuilder
{
    /// <summary>
    /// Informer which passes a list of channel builders to this builder.
    /// </summary>
    void SetChannelBuilders(IEnumerable<IShpfInformer<IShpfChannelBuilder>> channelBuilders);
    /// <summary>
    /// Sets the unique identifier for the component.
    /// </summary>
    Guid Guid { set; }

    /// <summary>
    /// Sets the Sensor ID for this component(The -1 ID is reserved for non Sensor Components)
    /// </summary>
    int SensorId { set; }

    /// <summary>
    /// Set the hardware type of this sensor, if you ask for Type 10 and call HasInformationFor(10,_) this would be <b>true</b>
    /// </summary>
    int Type { set; }

    /// <summary>
    /// Sets the mode id of this component.
    /// <para>Example: If this component is an EMG, the possible values for Mode ID would be [100,150,225,370]</para>
    /// </summary>
    int ModeId { set; }

    /// <summary>
    /// Sets the Sensor number used inside of Radio Transmission.
    /// </summary>
    int SensorNumber { set; }

    /// <summary>
    /// Sets the Source of this component. Indicating whether it should be the Host or the Client.
    /// </summary>
    ComponentSource Source { set; }

    /// <summary>
    /// If the Sensor has DIO Signals then this value is the channels where they come from.
    /// <para>A value of <see cref="Byte.MaxValue"/> means that the DIO Signals are not attached to any value.</para>
    /// </summary>
    byte DIOSettings { set; }

    /// <summary>
    /// Sets the name of the component. This is the name produced by the recording software.
    /// <para>Example: Avanti Trigno IM EMG Sensor</para>
    /// </summary>
    string Name { set; }

    /// <summary>
    /// Sets the firmware of the component. This is the firmware that was reported by the component.
    /// </summary>
    string Firmware { set; }
}
