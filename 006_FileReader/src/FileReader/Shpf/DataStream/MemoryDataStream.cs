/*
 * Serves frames already held in memory as a data stream. Both public GetData calls funnel into one
 * private method that checks the range and builds the requested frames, keeping only channels that
 * pass a filter. The counts come from the caller and are not checked against the array's length.
 */
namespace FileReader.Shpf.DataStream
{
    /// <summary>
    /// A data stream over frames that are already held in memory, one dictionary per concatenated
    /// frame.
    /// </summary>
    public class MemoryDataStream : IDataStream
    {
        /// <summary>
        /// One dictionary per concatenated frame, mapping a channel Guid to its type and samples.
        /// </summary>
        private readonly Dictionary<Guid, (ushort, List<double>)>[] _channelData;

        public MemoryDataStream(Dictionary<Guid, (ushort, List<double>)>[] channelData, int totalNumFrames, int totalNumConcatenatedFrames, int frameConcatenationLength)
        {
            _channelData = channelData;
            TotalNumFrames = totalNumFrames;
            TotalNumConcatenatedFrames = totalNumConcatenatedFrames;
            FrameConcatenationLength = frameConcatenationLength;
        }

        public int TotalNumFrames { get; }
        public int TotalNumConcatenatedFrames { get; }
        public int FrameConcatenationLength { get; }

        public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames)
        {
            // A filter that accepts any Guid returns every channel of each frame.
            return GetData(frameIndex, numConcatenatedFrames, channelGuid => true);
        }

        public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames, IEnumerable<Guid> channelGuids)
        {
            // A set gives quick lookups; asked Guids absent from a frame are simply left out, not
            // an error.
            var guids = channelGuids.ToHashSet();
            return GetData(frameIndex, numConcatenatedFrames, guids.Contains);
        }

        private Dictionary<Guid, (ushort, List<double>)>[] GetData(int frameIndex, int numConcatenatedFrames, Func<Guid, bool> shouldChannelBeInOutput)
        {
            if (numConcatenatedFrames < 1) throw new ArgumentException($"{nameof(numConcatenatedFrames)} must be a positive value", nameof(numConcatenatedFrames));
            // With 10 concatenated frames, frameIndex 8 and count 2 pass since 8 + 2 = 10, while
            // count 3 throws.
            if (frameIndex < 0 || frameIndex + numConcatenatedFrames > TotalNumConcatenatedFrames) throw new ArgumentException($"Cannot access frames outside of the range 0 - {TotalNumConcatenatedFrames - 1}: '{nameof(frameIndex)}' = {frameIndex} & '{nameof(numConcatenatedFrames)}' = {numConcatenatedFrames}");

            var outputFrames = new Dictionary<Guid, (ushort, List<double>)>[numConcatenatedFrames];
            for (int i = 0; i < numConcatenatedFrames; i++)
            {
                // Each frame gets a new dictionary, but its tuples hold the same sample lists as
                // the stored frames, so changing a returned list changes the stream.
                outputFrames[i] = _channelData[frameIndex + i]
                    .Where(pair => shouldChannelBeInOutput(pair.Key))
                    .ToDictionary(pair => pair.Key, pair => pair.Value);
            }
            return outputFrames;
        }

        /// <summary>
        /// Nothing to release: the frames live in memory.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
