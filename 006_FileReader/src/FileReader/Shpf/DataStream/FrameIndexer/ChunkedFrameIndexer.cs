namespace FileReader.Shpf.DataStream.FrameIndexer
{
    /// <summary>
    /// The Chunked Frame Indexer is designed to handle data frames with variable length.
    /// </summary>
    internal class ChunkedFrameIndexer : IFrameIndexer
    {
        /// <summary>
        /// Frames per chunk. Nothing in this file reads this constant.
        /// </summary>
        public const int DATA_CHUNK_FRAME_COUNT = 100;

        private readonly ShpfDataChunkRegistry _dataChunkRegistry;

        public ChunkedFrameIndexer(IShpfDataSectionReader dataSectionReader, long dataSectionStartByte)
        {
            // The self-building registry is given the reader and the data start byte, because
            // chunk positions for variable frames cannot be computed up front.
            _dataChunkRegistry = new SelfBuildingShpfDataChunkRegistry(dataSectionReader, dataSectionStartByte);
        }

        public void GoToFrame(IShpfDataSectionReader dataSectionReader, int frameIndex)
        {
            //first, ask the data chunk registry where the chunk holding the requested frame starts, so we know a nearby cursor position
            var (chunkFrameIndex, chunkFileCursorPosition) = _dataChunkRegistry.GetDataChunkForFrame(frameIndex);

            //now that we know what chunk our frame is in, move the file cursor to it
            dataSectionReader.GoToFrame(chunkFrameIndex, chunkFileCursorPosition);

            //the variable sized frames make it hard to go straight to any specific one
            int framesToSkip = frameIndex - chunkFrameIndex;
            // Cost grows with the distance from the chunk start. At most chunk-size minus one
            // frames are parsed, for example 99 when chunks hold 100 frames.
            for (int i = 0; i < framesToSkip; i++)
            {
                dataSectionReader.SkipNextFrame();
            }
        }
    }
}
