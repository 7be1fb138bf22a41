/*
 * Supplies the variable-frame reader and a chunked indexer for files where at least one channel
 * stores its sample count in each frame. The indexer is built from the section reader because it
 * reaches a frame by stepping through frames, not by arithmetic.
 */
using FileReader.Shpf.DataStream.FrameIndexer;
using FileReader.Shpf.DataStream.FrameReaders;

namespace FileReader.Shpf.DataStream.Factory
{
    internal class VariableFrameShpfDataStreamDependencyFactory : IShpfDataStreamDependencyFactory
    {
        private readonly long _dataSectionStartByte;

        public IFrameReader FrameReader { get; } = new VariableFrameReader();

        public VariableFrameShpfDataStreamDependencyFactory(long dataSectionStartByte)
        {
            _dataSectionStartByte = dataSectionStartByte;
        }

        public FrameIndexer.IFrameIndexer GetFrameIndexer(IShpfDataSectionReader dataSectionReader)
        {
            return new ChunkedFrameIndexer(dataSectionReader, _dataSectionStartByte);
        }
    }
}
