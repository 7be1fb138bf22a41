namespace FileReader.Shpf.DataStream.FrameReaders;

/// <summary>
/// Functions for reading data stream frames
/// </summary>
internal interface IFrameReader
{
    /// <summary>
    /// Skips the next no operation stride
    /// This method assumes the channel is of known length and known offset from the start of the stride
    /// </summary>
    /// <param name="fileStream">File stream to skip from</param>
    /// <param name="channels">The list of channels whose length should be used to determine how many bytes to read</param>
    void SkipNextFrame(IFileReadingStream fileStream, IEnumerable<IShpfDataStreamChannel> channels);

    /// <summary>
    /// Reads the next no operation stride 
    /// This method assumes the channel is of known length and known offset from the start of the stride
    /// </summary>
    /// <param name="fileStream">The file stream to read from</param>
    /// <param name="channels">The list of channels whose length should be used to determine how many bytes to read</param>
    /// <param name="shouldChannelBeInOutput">The dictionary of channels guids to whether they should be included in the returned dictionary</param>
    Dictionary<Guid, (ushort type, List<double> samples)> ReadNextFrame(IFileReadingStream fileStream,
        IEnumerable<IShpfDataStreamChannel> channels, IReadOnlyDictionary<Guid, bool> shouldChannelBeInOutput);
}
