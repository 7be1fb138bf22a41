namespace FileReader.Shpf.DataStream.FrameIndexer;

/// <summary>
/// Frame indexer implementation
/// </summary>
internal interface IFrameIndexer
{
    /// <summary>
    /// Indexes the <see cref="IShpfDataSectionReader"/> to a specific frame index utilizing the implemented indexing strategy
    /// </summary>
    /// <param name="dataSectionReader">Data section reader utilizing the indexing strategy</param>
    /// <param name="frameIndex">Frame index to index to</param>
    void GoToFrame(IShpfDataSectionReader dataSectionReader, int frameIndex);
}
