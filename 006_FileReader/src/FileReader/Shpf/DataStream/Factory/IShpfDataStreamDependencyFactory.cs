using FileReader.Shpf.DataStream.FrameIndexer;
using FileReader.Shpf.DataStream.FrameReaders;

namespace FileReader.Shpf.DataStream.Factory;

/// <summary>
/// Factory for DI of data stream dependencies
/// </summary>
internal interface IShpfDataStreamDependencyFactory
{
    /// <summary>
    /// Creates a frame indexer
    /// </summary>
    IFrameIndexer GetFrameIndexer(IShpfDataSectionReader dataSectionReader);

    /// <summary>
    /// Gets the frame reader
    /// </summary>
    IFrameReader FrameReader { get; }
}
