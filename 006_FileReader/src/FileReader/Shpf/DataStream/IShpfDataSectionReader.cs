using FileReader.Shpf.DataStream.FrameIndexer;

namespace FileReader.Shpf.DataStream;

/// <summary>
/// Reads frames from a data section. The cursor must sit at the start of a frame before
/// ReadNextFrame or SkipNextFrame is called, and GoToFrame moves it there.
/// </summary>
internal interface IShpfDataSectionReader : IDisposable
{
    /// <summary>
    /// Gets the maximum index this data section can be indexed.
    /// i.e. Index n requires MaxFrames to be at least n+1
    /// </summary>
    int TotalNumFrames { get; }

    /// <summary>
    /// Gets the number of total frames concatenated in this section.
    /// </summary>
    int TotalNumConcatenatedFrames { get; }

    /// <summary>
    /// Gets total length of a concatenated frame.
    /// </summary>
    int FrameConcatenationLength { get; }

    /// <summary>
    /// Gets the current reading position
    /// </summary>
    long GetCursorPosition();

    /// <summary>
    /// Moves the reading position to the given frame
    /// </summary>
    void GoToFrame(int frameIndex, long frameStartByte);

    /// <summary>
    /// Determines if the data section cursor is at the beginning of the frame index in question
    /// </summary>
    /// <param name="frameIndex">The frame index to check</param>
    /// <returns>True if the cursor is at the beginning of the frame index requested</returns>
    bool IsCursorAtFrame(int frameIndex);

    /// <summary>
    /// Generates a dictionary to determine whether a channel should be in the output.
    /// Decreases per-frame actions to just a dictionary read.
    /// Dictionary primarily used to filter obsolete channels in a file.
    /// </summary>
    /// <param name="shouldChannelBeInOutput">Function which returns true if a channel should be added.</param>
    /// <returns>A dictionary of channel guids to whether they should be included in the output(true) or not(false)</returns>
    IReadOnlyDictionary<Guid, bool> GetShouldBeInOutputDictionary(Func<Guid, bool> shouldChannelBeInOutput);

    /// <summary>
    /// Assumes that the data section cursor is at the proper start index for a concatenated frame. Do
    /// not call this method if it is necessary to index to a frame which may not be at this index. Advances the
    /// cursor position past the concatenated frame.
    /// </summary>
    Dictionary<Guid, (ushort type, List<double> samples)> ReadNextFrame(IReadOnlyDictionary<Guid, bool> shouldChannelBeInOutputDictionary);

    /// <summary>
    /// Skip a frame
    /// </summary>
    void SkipNextFrame();
}
