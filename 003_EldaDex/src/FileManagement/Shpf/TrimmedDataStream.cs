using FileReader.Shpf.DataStream;

namespace EldaDex.FileManagement.Shpf;
/// <summary>
/// Represents a "sub-stream" of <see cref="IDataStream"/>
/// Useful for trimming down the total number of frames available from a data fetch request.
/// </summary>
internal class TrimmedDataStream : IDataStream
{
    readonly IDataStream _dataStream;
    /// <summary>
    /// The index of the concatentated frame to treat as the beginning of the trimmed stream
    /// </summary>
    readonly int _startConcatenatedFrameIndex;
    /// <summary>
    /// The number of frames to include in the trimmed stream from the initial concatenated frame index
    /// </summary>
    readonly int _numConcatenatedFrames;

    public TrimmedDataStream(IDataStream dataStream, int startConcatenatedFrameIndex, int numConcatenatedFrames)

    {
        _dataStream = dataStream;
        _startConcatenatedFrameIndex = startConcatenatedFrameIndex;
        _numConcatenatedFrames = numConcatenatedFrames;

        // Totals describe only the trimmed window, e.g. 10 concatenated frames with length 4 give
        // TotalNumFrames 40.
        TotalNumConcatenatedFrames = _numConcatenatedFrames;
        FrameConcatenationLength = dataStream.FrameConcatenationLength;
        TotalNumFrames = TotalNumConcatenatedFrames * FrameConcatenationLength;
    }

    public int TotalNumFrames { get; }
    public int TotalNumConcatenatedFrames { get; set; }
    public int FrameConcatenationLength { get; }

    // data requested from the trimmed stream will include the start frame index as an offset from the master stream

    public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames)
        => _dataStream.GetData(GetGlobalFrameStartIndex(frameIndex), numConcatenatedFrames);

    public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames, IEnumerable<Guid> channelGuids)
        => _dataStream.GetData(GetGlobalFrameStartIndex(frameIndex), numConcatenatedFrames, channelGuids);

    /// <summary>
    /// E.g. a trimmed start of 50 and a requested index 3 read global frame 53.
    /// </summary>
    int GetGlobalFrameStartIndex(int dataStartFrameIndex)
        => _startConcatenatedFrameIndex + dataStartFrameIndex;

    /// <summary>
    /// Disposing the trimmed view disposes the wrapped stream as well.
    /// </summary>
    public void Dispose() => _dataStream.Dispose();
}
