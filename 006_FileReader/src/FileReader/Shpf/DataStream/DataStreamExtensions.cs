namespace FileReader.Shpf.DataStream;

public static class DataStreamExtensions
{
    /// <summary>
    /// Reads the given channels of the whole stream in chunks of up to chunkSize concatenated
    /// frames, in frame order; the last chunk holds the remaining frames.
    /// </summary>
    public static IEnumerable<Dictionary<Guid, (ushort type, List<double> samples)>[]> AsEnumerableChunks(this IDataStream dataStream, HashSet<Guid> channelGuids, int chunkSize = 1000)
    {
        for (int frameIndex = 0; frameIndex < dataStream.TotalNumConcatenatedFrames; frameIndex += chunkSize)
        {
            var numFrames = Math.Min(chunkSize, dataStream.TotalNumConcatenatedFrames - frameIndex);
            yield return dataStream.GetData(frameIndex, numFrames, channelGuids);
        }
    }
}
