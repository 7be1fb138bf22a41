using System;
using System.Collections.Generic;

namespace FileReader.Shpf.DataStream.FrameReaders
{
    /// <summary>
    /// The Fixed Frame Reader is used when no channel in the file has variable sized frames.
    /// It doesn't have to look to the next channel to get its index, but an decent amount of attributes on channels are assumed.
    /// </summary>
    internal class FixedFrameReader : IFrameReader
    {
        private readonly byte[] _frameBuffer;

        public FixedFrameReader(int globalSamplesPerFrame)
        {
            // A fixed frame is the sum of all channel samples × 8 bytes. For example, 3 channels
            // of 10 samples give a 240-byte buffer reused for every frame.
            _frameBuffer = new byte[globalSamplesPerFrame * ShpfDataSectionReader.BYTES_PER_SAMPLE];
        }


        public void SkipNextFrame(IFileReadingStream fileStream, IEnumerable<IShpfDataStreamChannel> channels)
        {
            // The channels are not needed because every frame has the same byte length.
            fileStream.SkipBytes(_frameBuffer.Length);
        }

        public Dictionary<Guid, (UInt16, List<double>)> ReadNextFrame(IFileReadingStream fileStream, IEnumerable<IShpfDataStreamChannel> channels, IReadOnlyDictionary<Guid, bool> shouldChannelBeInOutput)
        {
            // This is a running sample index across all channels, in channel order. Skipped
            // channels must still advance it so the following channels read their own bytes.
            int chunkDataIndex = 0;
            fileStream.ReadBytes(_frameBuffer, 0, _frameBuffer.Length);
            var outputChannelDictionary = new Dictionary<Guid, (UInt16, List<double>)>();
            foreach (var channel in channels)
            {
                if (shouldChannelBeInOutput[channel.Guid])
                {
                    int channelSamplesPerFrame = channel.SamplesPerFrame;
                    List<double> samples = new List<double>(channelSamplesPerFrame);
                    for (int i = 0; i < channelSamplesPerFrame; i++)
                    {
                        int chunkDataStartIndex = chunkDataIndex * ShpfDataSectionReader.BYTES_PER_SAMPLE;
                        chunkDataIndex++;

                        // We could do this easily because all the samples we need are together, and we at least know how many samples are for each channel.
                        samples.Add(BitConverter.ToDouble(_frameBuffer, chunkDataStartIndex));
                    }
                    // Fixed-size channels carry no trigger marker, so 0 is stored.
                    outputChannelDictionary.Add(channel.Guid, (0, samples));
                }
                else
                {
                    chunkDataIndex += channel.SamplesPerFrame;
                }
            }
            return outputChannelDictionary;
        }
    }
}
