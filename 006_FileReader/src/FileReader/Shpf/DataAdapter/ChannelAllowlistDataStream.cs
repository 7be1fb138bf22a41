using FileReader.Shpf.DataStream;

namespace FileReader.Shpf.DataAdapter;

/// <summary>
/// A view of a data stream that gives only the allowed channels, whatever channels are asked for.
/// </summary>
public class ChannelAllowlistDataStream : IDataStream
{
    private readonly IDataStream _dataStream;
    private readonly HashSet<Guid> _allowedChannels;

    public ChannelAllowlistDataStream(IDataStream dataStream, IEnumerable<Guid> allowedChannels)
    {
        _dataStream = dataStream;
        _allowedChannels = allowedChannels.ToHashSet();
    }

    public int TotalNumFrames => _dataStream.TotalNumFrames;
    public int TotalNumConcatenatedFrames => _dataStream.TotalNumConcatenatedFrames;
    public int FrameConcatenationLength => _dataStream.FrameConcatenationLength;

    public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames)
        => _dataStream.GetData(frameIndex, numConcatenatedFrames, _allowedChannels);

    public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames, IEnumerable<Guid> channelGuids)
        => _dataStream.GetData(frameIndex, numConcatenatedFrames, channelGuids.Where(_allowedChannels.Contains));

    /// <summary>
    /// Disposing the view disposes the wrapped stream as well.
    /// </summary>
    public void Dispose() => _dataStream.Dispose();
}
