/*
 * Each read or skip advances a frame counter by one, and GoToFrame sets the cursor and the counter
 * together, so the counter matches the cursor as long as all movement goes through this class.
 * IsCursorAtFrame uses that counter so callers can avoid seeking when frames are read back to
 * back. The reader owns the file stream and disposes it.
 */
using FileReader.Shpf.DataStream.FrameReaders;
using System;
using System.Collections.Generic;

namespace FileReader.Shpf.DataStream
{
    // This class primarily handles getting the right frame, skipping frames when needed, and telling frame readers when to read frames
    //  since the frame readers don't keep track of things like the file stream's cursor position.
    internal class ShpfDataSectionReader : IShpfDataSectionReader, IDisposable
    {
        public ShpfDataSectionReader(IFrameReader frameReader,
                                     IFileReadingStream fileStream,
                                     IReadOnlyList<IShpfDataStreamChannel> channels,
                                     int totalNumFrames,
                                     int totalNumConcatenatedFrames,
                                     int frameConcatenationLength)
        {
            _frameReader = frameReader;
            _fileStream = fileStream;
            _channels = channels;

            TotalNumFrames = totalNumFrames;
            TotalNumConcatenatedFrames = totalNumConcatenatedFrames;
            FrameConcatenationLength = frameConcatenationLength;
        }

        public int TotalNumFrames { get; }
        public int TotalNumConcatenatedFrames { get; }
        public int FrameConcatenationLength { get; }

        public bool IsCursorAtFrame(int frameIndex)
        {
            return _currentFileStreamFrameIndex == frameIndex;
        }
        public long GetCursorPosition()
        {
            return _fileStream.GetCursorPosition();
        }

        /// <summary>
        /// Precondition: frameStartByte must be the start of frame frameIndex as computed by an
        /// indexer, since the counter is set without reading anything.
        /// </summary>
        public void GoToFrame(int frameIndex, long frameStartByte)
        {
            _fileStream.SetCursorPosition(frameStartByte);
            _currentFileStreamFrameIndex = frameIndex;
        }
        public void SkipNextFrame()
        {
            _frameReader.SkipNextFrame(_fileStream, _channels);
            _currentFileStreamFrameIndex++;
        }
        public Dictionary<Guid, (UInt16, List<double>)> ReadNextFrame(IReadOnlyDictionary<Guid, bool> shouldChannelBeInOutputDictionary)
        {
            var output = _frameReader.ReadNextFrame(_fileStream, _channels, shouldChannelBeInOutputDictionary);
            _currentFileStreamFrameIndex++;
            return output;
        }

        /// <summary>
        /// Runs the caller's predicate once per channel so the frame readers do one dictionary
        /// lookup per channel per frame; every channel Guid gets an entry, which the readers'
        /// indexer lookups rely on.
        /// </summary>
        public IReadOnlyDictionary<Guid, bool> GetShouldBeInOutputDictionary(Func<Guid, bool> shouldChannelBeInOutput)
        {
            var dictionary = new Dictionary<Guid, bool>();
            foreach (var channel in _channels)
            {
                dictionary[channel.Guid] = shouldChannelBeInOutput.Invoke(channel.Guid);
            }
            return dictionary;
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _fileStream.Dispose();
                }
                // Cleared even when not disposing, so the reader holds no stream reference
                // afterwards.
                _fileStream = null;
                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private readonly IFrameReader _frameReader;
        private readonly IReadOnlyList<IShpfDataStreamChannel> _channels;
        internal const int BYTES_PER_SAMPLE = 8;
        /// <summary>
        /// -1 means no frame position is known yet, so the first IsCursorAtFrame check fails and
        /// the first access seeks.
        /// </summary>
        private int _currentFileStreamFrameIndex = -1;
        private IFileReadingStream _fileStream;
        private bool _disposedValue;
    }
}
