/*
 * Prepares the reader and indexer for files whose frames all have one size, which holds when every
 * channel has a fixed sample count. The constructor sums the per-channel counts once. That total
 * sizes the frame reader's buffer and gives the indexer its bytes per frame.
 */
using FileReader.Shpf.DataStream.FrameIndexer;
using FileReader.Shpf.DataStream.FrameReaders;
using System;
using System.Collections.Generic;

namespace FileReader.Shpf.DataStream.Factory
{
    internal class FixedFrameShpfDataStreamDependencyFactory : IShpfDataStreamDependencyFactory
    {
        private readonly long _dataSectionStartByte;
        private readonly int _globalSamplesPerFrame;

        public FixedFrameShpfDataStreamDependencyFactory(IEnumerable<IShpfDataStreamChannel> channels, long dataSectionStartByte)
        {
            _dataSectionStartByte = dataSectionStartByte;

            // The sum is kept as a long and checked after each channel so the total, once
            // multiplied by 8 bytes per sample, still fits in an int; int.MaxValue / 8 allows at
            // most 268435455 samples.
            long globalSamplesPerFrame = 0;
            foreach (var channel in channels)
            {
                if (channel.IsVariableChannel)
                {
                    throw new ArgumentException($"{nameof(FixedSizeFrameIndexer)} cannot handle shpf files with variable length frames: Channel '{channel.Guid}' has variable samples per frame.");
                }
                if (channel.SamplesPerFrame < 0)
                {
                    throw new ArgumentException($"Channel '{channel.Guid}' has an invalid samples per frame value: {channel.SamplesPerFrame}.");
                }
                globalSamplesPerFrame += channel.SamplesPerFrame;
                if (globalSamplesPerFrame > int.MaxValue / ShpfDataSectionReader.BYTES_PER_SAMPLE)
                {
                    throw new ArgumentException($"The total samples per frame of the shpf file's channels is too large: {globalSamplesPerFrame}.");
                }
            }
            _globalSamplesPerFrame = (int)globalSamplesPerFrame;

            FrameReader = new FixedFrameReader(_globalSamplesPerFrame);
        }

        public IFrameReader FrameReader { get; }

        public FrameIndexer.IFrameIndexer GetFrameIndexer(IShpfDataSectionReader dataSectionReader)
        {
            // The section reader is not needed here, since a fixed frame's position is computed
            // directly from its index.
            return new FixedSizeFrameIndexer(_dataSectionStartByte, _globalSamplesPerFrame);
        }
    }
}
