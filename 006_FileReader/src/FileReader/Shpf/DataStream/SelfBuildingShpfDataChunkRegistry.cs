using FileReader.Shpf.DataStream.FrameIndexer;

namespace FileReader.Shpf.DataStream
{
    /// <summary>
    /// A chunk registry for variable sized frames: chunk start bytes cannot be computed up front, so
    /// each chunk is found by reading forward from the last known one, and remembered.
    /// </summary>
    internal class SelfBuildingShpfDataChunkRegistry : ShpfDataChunkRegistry
    {
        private readonly IShpfDataSectionReader _dataSectionReader;

        public SelfBuildingShpfDataChunkRegistry(IShpfDataSectionReader dataSectionReader, long dataSectionStartByte)
            : base(new List<(int, long)>(), dataSectionReader.TotalNumConcatenatedFrames)
        {
            _dataSectionReader = dataSectionReader;
            // The first chunk starts with the first frame at the start of the data section.
            _dataChunks.Add(new ShpfDataChunk(0, ChunkedFrameIndexer.DATA_CHUNK_FRAME_COUNT, dataSectionStartByte));
        }

        public override (int StartingFrameIndex, long StartingFileCursorPosition) GetDataChunkForFrame(int frameIndex)
        {
            // Walks the frames of the last known chunk to find where the next one starts, until
            // the chunk holding the frame is known.
            while (frameIndex >= _dataChunks[^1].StartingFrameIndex + _dataChunks[^1].NumFrames)
            {
                var lastChunk = _dataChunks[^1];
                _dataSectionReader.GoToFrame(lastChunk.StartingFrameIndex, lastChunk.DataChunkStartByte);
                for (int i = 0; i < lastChunk.NumFrames; i++)
                {
                    _dataSectionReader.SkipNextFrame();
                }
                _dataChunks.Add(new ShpfDataChunk(lastChunk.StartingFrameIndex + lastChunk.NumFrames, ChunkedFrameIndexer.DATA_CHUNK_FRAME_COUNT, _dataSectionReader.GetCursorPosition()));
            }
            return base.GetDataChunkForFrame(frameIndex);
        }
    }
}
