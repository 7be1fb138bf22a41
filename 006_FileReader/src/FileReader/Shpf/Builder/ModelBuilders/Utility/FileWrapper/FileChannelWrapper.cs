/*
 * Copies every channel setting of a file channel onto a channel builder, so a channel from any
 * file source can be turned into a model by whichever builder it is handed. The channel is kept
 * and read anew on each Inform call, so informing twice sets the same values twice and later
 * changes to the channel show up.
 */
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;

/// <summary>
/// Informs a channel builder from any file channel.
/// </summary>
public class FileChannelWrapper : IShpfInformer<IShpfChannelBuilder>
{
    private readonly IFileChannel _channel;

    public FileChannelWrapper(IFileChannel channel)
    {
        _channel = channel;
    }

    /// <summary>
    /// Each value goes to the builder as it is, with no conversion or check, so a decorating
    /// builder sees the raw file values.
    /// </summary>
    public void Inform(IShpfChannelBuilder value)
    {
        value.Guid = _channel.Guid;
        value.Origin = _channel.Origin;
        value.LocalChannelNumber = _channel.LocalChannelNumber;
        value.ChannelType = _channel.ChannelType;
        value.InitialOffset = _channel.InitialOffset;
        value.ChannelTiming = _channel.ChannelTiming;
        value.Units = _channel.Units;
        value.RangeMin = _channel.RangeMin;
        value.RangeMax = _channel.RangeMax;
        value.SampleRate = _channel.SampleRate;
        value.DisplayChannel = _channel.DisplayChannel;
        value.LogThisChannel = _channel.LogThisChannel;
        value.SamplesPerFrame = _channel.SamplesPerFrame;
        value.Name = _channel.Name;
        value.InternalName = _channel.InternalName;
    }
}
