using System;
using System.Collections.Generic;
using System.Linq;

namespace FileReader.Shpf.DataStream
{
    // The point of chunks is to save us from having to calculate the locations of all the data and store it all in memory.
    // Reading a file to get information from it is a slow process.
    // This gives us a quicker way to get to information that's useful if the information is spread across a large file, but we don't already need to read all of it.
    internal class ShpfDataChunkRegistry
    {
        /// <summary>
        /// Each tuple is (first frame index of the chunk, file byte where that chunk's data
        /// begins). Input order does not matter because the chunks are sorted before use.
        /// </summary>
        public ShpfDataChunkRegistry(IReadOnlyList<(int, long)> chunks, int totalNumFrames)
        {
            // With no chunks the registry stays empty, and every lookup then throws
            // InvalidOperationException.
            if (chunks.Count == 0)
            {
                return;
            }

            // Sort chunks by starting frame
            var orderedChunks = chunks.OrderBy(c => c.Item1).ToList();
            for (int i = 0; i < orderedChunks.Count - 1; i++)
            {
                // A chunk covers every frame up to the next chunk's start. For example, starts 0
                // and 100 give the first chunk 100 frames.
                var (nextChunkStartFrame, _) = orderedChunks[i + 1];
                _dataChunks.Add(GetDataChunk(orderedChunks, i, nextChunkStartFrame));
            }

            // Add the last chunk, which assumes its chunk is the last and has the remaining frames in it.
            _dataChunks.Add(GetDataChunk(orderedChunks, orderedChunks.Count - 1, totalNumFrames + 1));
        }

        /// <summary>
        /// Binary search over chunks sorted by start frame. It returns the chunk's first frame and
        /// byte so the caller can skip forward from there.
        /// </summary>
        public virtual (int StartingFrameIndex, long StartingFileCursorPosition) GetDataChunkForFrame(int frameIndex)
        {
            // A negative index is rejected here. An index beyond the last chunk's range falls
            // through to the InvalidOperationException below.
            if (frameIndex < 0) throw new ArgumentException($"{nameof(frameIndex)} must be a non-negative value", nameof(frameIndex));
            var chunkCache = _dataChunks;
            int start = 0;
            int end = chunkCache.Count - 1;
            while (start <= end)
            {
                int middle = (start + end) / 2;
                var dataChunk = chunkCache[middle];
                if (dataChunk.IsFrameInChunk(frameIndex))
                {
                    return (dataChunk.StartingFrameIndex, dataChunk.DataChunkStartByte);
                }
                // Chunks are contiguous and sorted, so a frame after this chunk's start but
                // outside it must lie in a later chunk.
                if (frameIndex > dataChunk.StartingFrameIndex)
                {
                    start = middle + 1;
                }
                else
                {
                    end = middle - 1;
                }
            }
            throw new InvalidOperationException($"Could not find chunk data for frame index '{frameIndex}'");
        }

        // Designed to be given to the class via a list of points where each point { x = frame start index, y = chunk data start byte }
        private static ShpfDataChunk GetDataChunk(IReadOnlyList<(int x, long y)> chunks, int chunkIndex, int nextChunkStartFrame)
        {
            var chunk = chunks[chunkIndex];
            var frameStartIndex = chunk.x;
            var dataStartByte = chunk.y;
            // Example: a chunk starting at 200 with the next starting at 300 holds 100 frames.
            // Duplicate start frames give a chunk of zero frames, which never matches a lookup.
            var numFrames = nextChunkStartFrame - frameStartIndex;

            return new ShpfDataChunk(frameStartIndex, numFrames, dataStartByte);
        }

        protected class ShpfDataChunk
        {
            public int StartingFrameIndex { get; }
            public int NumFrames { get; }
            public long DataChunkStartByte { get; }

            public ShpfDataChunk(int startingFrameIndex, int numFrames, long dataChunkStartByte)
            {
                StartingFrameIndex = startingFrameIndex;
                NumFrames = numFrames;
                DataChunkStartByte = dataChunkStartByte;
            }

            /// <summary>
            /// The range is half-open, [StartingFrameIndex, StartingFrameIndex + NumFrames).
            /// </summary>
            public bool IsFrameInChunk(int frameIndex)
            {
                var afterStart = frameIndex >= StartingFrameIndex;
                var beforeEnd = frameIndex < StartingFrameIndex + NumFrames;
                return afterStart && beforeEnd;
            }
        }

        /// <summary>
        /// Protected so a subclass can fill the list itself instead of using the constructor.
        /// </summary>
        protected readonly List<ShpfDataChunk> _dataChunks = new List<ShpfDataChunk>();
    }
}
