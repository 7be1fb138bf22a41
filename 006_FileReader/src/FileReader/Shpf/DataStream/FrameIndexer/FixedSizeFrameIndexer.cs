namespace FileReader.Shpf.DataStream.FrameIndexer
{
    /// <summary>
    /// The Fixed Size Frame Indexer is designed to handle data frames with consistent length.
    /// </summary>
    internal class FixedSizeFrameIndexer : IFrameIndexer
    {
        private readonly long _dataSectionStartByte;
        private readonly int _bytesPerFrame;

        public FixedSizeFrameIndexer(long dataSectionStartByte, int globalSamplesPerFrame)
        {
            _dataSectionStartByte = dataSectionStartByte;
            _bytesPerFrame = globalSamplesPerFrame * ShpfDataSectionReader.BYTES_PER_SAMPLE;
        }

        public void GoToFrame(IShpfDataSectionReader dataSectionReader, int frameIndex)
        {
            // The long cast keeps the multiplication from overflowing int. Example: frame
            // 1,000,000 with a 240-byte frame gives an offset of 240,000,000 past the start.
            var newPosition = _dataSectionStartByte + _bytesPerFrame * (long)frameIndex;
            dataSectionReader.GoToFrame(frameIndex, newPosition);
        }
    }
}
