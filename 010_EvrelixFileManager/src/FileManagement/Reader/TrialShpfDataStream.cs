using FileReader.Shpf.DataStream;
using System.Diagnostics.CodeAnalysis;

namespace Evrelix.FileManager.FileManagement.Reader;

[SuppressMessage("", "S3881")] // Accept for IDisposable unset properties
public class TrialShpfDataStream : IDataStream, IDisposable
{
    private const int UNSET_INT = -1;

    private readonly IEnumerable<IDataStream> _shpfDataStreams;

    private bool _disposedValue;

    public TrialShpfDataStream(IEnumerable<IDataStream> shpfDataStreams)
    {
        IDataStream? globalConcatenationDataStream = null;
        int totalNumFrames = UNSET_INT;
        foreach (var dataStream in shpfDataStreams)
        {
            // Global concatenation defines how many frames the data returned must contain. The data streams themselves
            // will use their own FrameConcatenationLength, but is the responsibility of TrialShpfDataStream to ensure the
            // data returned from the streams properly concatenated into frames.
            if (globalConcatenationDataStream == null || globalConcatenationDataStream.FrameConcatenationLength < dataStream.FrameConcatenationLength)
            {
                globalConcatenationDataStream = dataStream;
            }

            // Check TotalNumFrames unset
            if (totalNumFrames == UNSET_INT)
            {
                totalNumFrames = dataStream.TotalNumFrames;
            }

            // Confirm consistent with previous datastreams
            if (dataStream.TotalNumFrames != totalNumFrames)
            {
                // Every stream must report the same TotalNumFrames as the first.
                throw new ArgumentException("All data streams must have the same length", nameof(shpfDataStreams));
            }
        }

        // An empty stream sequence lands here.
        if (globalConcatenationDataStream == null)
        {
            throw new InvalidOperationException("Could not initialize concatenated frame information.");
        }

        // Confirm TotalNumFrames was initialized
        if (totalNumFrames == UNSET_INT)
        {
            throw new InvalidOperationException("Could not initialize 'TotalNumFrames");
        }

        TotalNumFrames = totalNumFrames;
        TotalNumConcatenatedFrames = globalConcatenationDataStream.TotalNumConcatenatedFrames;
        FrameConcatenationLength = globalConcatenationDataStream.FrameConcatenationLength;
        // The sequence is stored and enumerated again later, so it must be re-enumerable and give
        // the same streams each time.
        _shpfDataStreams = shpfDataStreams;
        // Every stream length must divide the global length, so that merging whole stream frames
        // fills each global frame.
        ValidateDataStreamFrameConcatenationCompatibility();
    }

    /// <summary>
    /// How many frames that will be returned from a GetData call that is NOT
    /// concatenated. Frames are returned as return value's index [0, TotalNumFrames)
    /// </summary>
    public int TotalNumFrames { get; }

    /// <summary>
    /// How many frames that will be returned from a GetData call that IS concatenated
    /// to frames of size <see cref="FrameConcatenationLength"/>
    /// </summary>
    public int TotalNumConcatenatedFrames { get; }


    /// <summary>
    /// The intervals on which GetData calls with the flag indicating that they should
    /// be concatenated will change.
    /// </summary>
    public int FrameConcatenationLength { get; }

    public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames)
        => GetData(frameIndex, numConcatenatedFrames, null);

    /// <summary>
    /// Channel GUIDs must be unique across streams; Add throws on a duplicate key.
    /// </summary>
    public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(
        int frameIndex,
        int numConcatenatedFrames,
        IEnumerable<Guid>? channelGuids)
    {
        // frameIndex and numConcatenatedFrames count in global concatenated frames.
        var trialData = new Dictionary<Guid, (ushort samplesPerChannel, List<double> data)>[numConcatenatedFrames];
        foreach (var dataStream in _shpfDataStreams)
        {
            var dataFrames = GetFrames(dataStream, frameIndex, numConcatenatedFrames, channelGuids);

            if (dataFrames.Length != trialData.Length)
            {
                throw new InvalidOperationException(
                    $"Did not read expected number of frames from data stream. Expected '{numConcatenatedFrames}' but got '{dataFrames.Length}' frames.");
            }

            for (int index = 0; index < dataFrames.Length; index++)
            {
                trialData[index] ??= [];

                foreach (var dataFrameEntry in dataFrames[index])
                {
                    trialData[index].Add(dataFrameEntry.Key, dataFrameEntry.Value);
                }
            }
        }

        return trialData;
    }

    private Dictionary<Guid, (ushort samplesPerChannel, List<double> data)>[] GetFrames(
        IDataStream dataStream,
        int frameIndex,
        int numConcatenatedFrames,
        IEnumerable<Guid>? channelGuids)
    {
        // Streams at the global length are read directly; shorter ones are merged.
        if (FrameConcatenationLength == dataStream.FrameConcatenationLength)
        {
            if (channelGuids == null)
            {
                return dataStream.GetData(frameIndex, numConcatenatedFrames);
            }

            return dataStream.GetData(frameIndex, numConcatenatedFrames, channelGuids);
        }

        // Concatenate data after startTime... this helps ensure all data streams can be found
        // in the same "Return Index". Ex. data stream 1 might need to concatenate 12 frames of data
        // while another stream of data might need to concatenate 6 frames of data.

        var dataFrames = new Dictionary<Guid, (ushort samplesPerChannel, List<double> data)>[numConcatenatedFrames];
        // Example: a global length of 12 and a stream length of 6 give 2 stream frames per global
        // frame, so global frame 3 starts at stream frame 6.
        var numStreamFramesPerConcatenatedFrame = FrameConcatenationLength / dataStream.FrameConcatenationLength;
        for (int trialIndex = 0; trialIndex < dataFrames.Length; trialIndex++)
        {
            var streamIndex = (trialIndex + frameIndex) * numStreamFramesPerConcatenatedFrame;
            dataFrames[trialIndex] = ConcatenateFrames(dataStream, streamIndex, numStreamFramesPerConcatenatedFrame, channelGuids);
        }

        return dataFrames;
    }

    /// <summary>
    /// Appends the samples of numFrames consecutive single frames onto the first frame's lists, in
    /// order.
    /// </summary>
    private Dictionary<Guid, (ushort samplesPerChannel, List<double> data)> ConcatenateFrames(IDataStream dataStream, int startingFrameIndex, int numFrames, IEnumerable<Guid>? channelGuids)
    {
        var concatenated =
            channelGuids != null
            ? dataStream.GetData(startingFrameIndex, 1, channelGuids)[0]
            : dataStream.GetData(startingFrameIndex, 1)[0];

        for (var frameIndex = 1; frameIndex < numFrames; frameIndex++)
        {
            var index = startingFrameIndex + frameIndex;
            var data =
                channelGuids != null
                ? dataStream.GetData(index, 1, channelGuids)[0]
                : dataStream.GetData(index, 1)[0];

            foreach (var entry in data)
            {
                // Channels missing from the first frame throw KeyNotFoundException; the first
                // frame's lists are changed in place.
                concatenated[entry.Key].samples.AddRange(entry.Value.samples);
            }
        }

        return concatenated;
    }


    private void ValidateDataStreamFrameConcatenationCompatibility()
    {
        foreach (var dataStream in _shpfDataStreams)
        {
            if (FrameConcatenationLength % dataStream.FrameConcatenationLength != 0)
            {
                throw new InvalidOperationException(
                    $"Frame concatenation is not compatible across data streams: '{FrameConcatenationLength}' " +
                    $"(global) is not divisible by '{dataStream.FrameConcatenationLength}' (data stream).");
            }
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                // Disposing the combined stream disposes every stream it holds.
                foreach (var dataStream in _shpfDataStreams)
                {
                    dataStream.Dispose();
                }
            }
            _disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
