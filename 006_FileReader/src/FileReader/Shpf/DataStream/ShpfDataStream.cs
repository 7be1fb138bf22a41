/*
 * Serves frame data from a file by seeking to the requested concatenated frame and then reading
 * consecutive frames through the section reader. A frame indexer, built once from the section
 * reader, does the seeking. The seek is skipped when the cursor already sits at the requested
 * frame, so sequential reads continue from where the last one stopped. Results are one dictionary
 * per frame, keyed by channel Guid and holding only the selected channels. Disposing releases the
 * section reader and its file.
 */
using FileReader.Shpf.DataStream.FrameIndexer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileReader.Shpf.DataStream
{
    /// <summary>
    /// Handles access to a shpf file's data from a stream.
    /// </summary>
    public class ShpfDataStream : IDataStream, IDisposable
    {
        internal ShpfDataStream(IShpfDataSectionReader dataSectionReader, Func<IShpfDataSectionReader, IFrameIndexer> frameIndexerFactory)
        {
            _dataSectionReader = dataSectionReader;
            // The indexer is built after the section reader is stored because it may need that
            // reader, as the chunked indexer does.
            _frameIndexer = frameIndexerFactory.Invoke(dataSectionReader);
        }

        public int TotalNumFrames => _dataSectionReader.TotalNumFrames;
        public int TotalNumConcatenatedFrames => _dataSectionReader.TotalNumConcatenatedFrames;
        public int FrameConcatenationLength => _dataSectionReader.FrameConcatenationLength;

        public Dictionary<Guid, (UInt16, List<double>)>[] GetData(int frameIndex, int numConcatenatedFrames)
        {
            return GetData(frameIndex, numConcatenatedFrames, channelGuid => true);
        }
        public Dictionary<Guid, (UInt16, List<double>)>[] GetData(int frameIndex, int numConcatenatedFrames, IEnumerable<Guid> channelGuids)
        {
            // The Guid list is scanned once per channel per call, when the lookup dictionary is
            // built; an empty list gives frames with no channels.
            return GetData(frameIndex, numConcatenatedFrames, channelGuid => channelGuids.Any(guid => guid == channelGuid));
        }

        private Dictionary<Guid, (UInt16, List<double>)>[] GetData(int frameIndex, int numConcatenatedFrames, Func<Guid, bool> shouldChannelBeInOutput)
        {
            if (numConcatenatedFrames < 1) throw new ArgumentException($"{nameof(numConcatenatedFrames)} must be a positive value", nameof(numConcatenatedFrames));
            // Bounds are in concatenated frames: with 5 of them, frameIndex 3 with a count of 2
            // passes, while 3 with a count of 3 throws.
            if (frameIndex + numConcatenatedFrames > TotalNumConcatenatedFrames) throw new ArgumentException($"Cannot access frames outside of the range 0 - {TotalNumConcatenatedFrames - 1}: '{nameof(frameIndex)}' = {frameIndex} & '{nameof(numConcatenatedFrames)}' = {numConcatenatedFrames}");

            SetFileCursorPositionToStartOfFrame(frameIndex);

            var shouldChannelBeInOutputDictionary = _dataSectionReader.GetShouldBeInOutputDictionary(shouldChannelBeInOutput);
            var outputFrames = new Dictionary<Guid, (UInt16, List<double>)>[numConcatenatedFrames];
            for (int i = 0; i < numConcatenatedFrames; i++)
            {
                outputFrames[i] = _dataSectionReader.ReadNextFrame(shouldChannelBeInOutputDictionary);
            }
            return outputFrames;
        }

        public Dictionary<Guid, (UInt16, List<double>)> GetFrame(int frameIndex)
        {
            return GetData(frameIndex, 1)[0];
        }
        public Dictionary<Guid, (UInt16, List<double>)> GetFrame(int frameIndex, IEnumerable<Guid> channelGuids)
        {
            return GetData(frameIndex, 1, channelGuids)[0];
        }

        // Sets the file cursor to the requested 0 indexed frame.
        private void SetFileCursorPositionToStartOfFrame(int frameIndex)
        {
            if (frameIndex < 0 || frameIndex >= TotalNumConcatenatedFrames) throw new ArgumentException($"{nameof(frameIndex)} must be in the range 0 - {TotalNumConcatenatedFrames - 1}: '{frameIndex}' is outside that range", nameof(frameIndex));

            // This early return lets a read that starts where the previous one ended continue
            // without moving the cursor.
            if (_dataSectionReader.IsCursorAtFrame(frameIndex)) return;

            _frameIndexer.GoToFrame(_dataSectionReader, frameIndex);
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Disposing the section reader also disposes the file stream it owns.
                    _dataSectionReader.Dispose();
                }
                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private readonly IShpfDataSectionReader _dataSectionReader;
        private readonly IFrameIndexer _frameIndexer;
        private bool _disposedValue;
    }
}
