/*
 * Copies a file component's settings onto a component builder and gives it one FileChannelWrapper
 * per channel, so channels are informed through the same informer pattern as the component.
 */
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;

/// <summary>
/// Informs a component builder from any file component, its channels included.
/// </summary>
public class FileComponentWrapper : IShpfInformer<IShpfComponentBuilder>
{
    private readonly IFileComponent _component;

    public FileComponentWrapper(IFileComponent component)
    {
        _component = component;
    }

    public void Inform(IShpfComponentBuilder value)
    {
        value.Guid = _component.Guid;
        value.SensorId = _component.SensorId;
        value.Type = _component.Type;
        value.ModeId = _component.ModeId;
        value.SensorNumber = _component.SensorNumber;
        value.Source = _component.Source;
        value.DIOSettings = _component.DIOSettings;
        value.Name = _component.Name;
        value.Firmware = _component.Firmware;
        // Select is lazy: the channel wrappers are made only when the builder enumerates the
        // sequence, and anew each time it does.
        value.SetChannelBuilders(_component.FileChannels.Select(channel => new FileChannelWrapper(channel)));
    }
}
