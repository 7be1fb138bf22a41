/*
 * Reads or skips one frame by walking its channels in order, since a frame's length is only known
 * once each variable channel's own header is read. A variable channel's block starts with a 2-byte
 * trigger marker and a 1-byte sample count, followed by that many 8-byte samples. A fixed
 * channel's block is just its SamplesPerFrame samples. Skipping and reading consume the same
 * bytes, so the stream ends at the next frame's start either way.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FileReader.Shpf.DataStream.FrameReaders
{
    /// <summary>
    /// The Variable Frame Reader is used when at least one channel in the file has variable sized frames.
    /// It by nature doesn't know the info it needs when it's asked to provide it until it tries to read the data specifically.
    /// </summary>
    internal class VariableFrameReader : IFrameReader
    {
        public void SkipNextFrame(IFileReadingStream fileStream, IEnumerable<IShpfDataStreamChannel> channels)
        {
            foreach (var channel in channels)
            {
                SkipNextChannelInFrame(fileStream, channel);
            }
        }

        public Dictionary<Guid, (UInt16, List<double>)> ReadNextFrame(IFileReadingStream fileStream, IEnumerable<IShpfDataStreamChannel> channels, IReadOnlyDictionary<Guid, bool> shouldChannelBeInOutput)
        {
            var outputChannelDictionary = new Dictionary<Guid, (UInt16, List<double>)>();
            foreach (var channel in channels)
            {
                if (shouldChannelBeInOutput[channel.Guid])
                {
                    var frameData = ReadNextChannelInFrame(fileStream, channel);
                    outputChannelDictionary.Add(channel.Guid, frameData);
                }
                else
                {
                    // Unwanted channels must still be skipped rather than left unread, or the next
                    // channel would be read from the wrong bytes.
                    SkipNextChannelInFrame(fileStream, channel);
                }
            }
            return outputChannelDictionary;
        }

        private static void SkipNextChannelInFrame(IFileReadingStream fileStream, IShpfDataStreamChannel channel)
        {
            int frameSampleCount = channel.SamplesPerFrame;
            if (channel.IsVariableChannel)
            {
                // Skips only the trigger marker, because the sample count in the next byte is
                // still needed to know how far to skip.
                fileStream.SkipBytes(2);
                // A single byte caps a variable channel at 255 samples per frame.
                frameSampleCount = fileStream.GetByte();
            }
            fileStream.SkipBytes(GetFrameByteCount(channel, frameSampleCount));
        }

        private static int GetFrameByteCount(IShpfDataStreamChannel channel, int frameSampleCount)
        {
            // Guards the multiplication by 8 against overflow and rejects negative counts.
            if (frameSampleCount < 0 || frameSampleCount > int.MaxValue / ShpfDataSectionReader.BYTES_PER_SAMPLE)
            {
                throw new InvalidDataException($"Channel '{channel.Guid}' has an invalid samples per frame value: {frameSampleCount}.");
            }
            return frameSampleCount * ShpfDataSectionReader.BYTES_PER_SAMPLE;
        }

        private static (UInt16, List<double>) ReadNextChannelInFrame(IFileReadingStream fileStream, IShpfDataStreamChannel channel)
        {
            // Fixed channels carry no marker in the file, so they report 0.
            UInt16 triggerMarker = 0;
            int frameSampleCount = channel.SamplesPerFrame;
            if (channel.IsVariableChannel)
            {
                triggerMarker = fileStream.GetUShort();
                frameSampleCount = fileStream.GetByte();
            }

            var buffer = fileStream.GetBytes(GetFrameByteCount(channel, frameSampleCount));

            List<double> samples = new List<double>(frameSampleCount);
            for (int i = 0; i < frameSampleCount; i++)
            {
                var chunkDataStartIndex = i * ShpfDataSectionReader.BYTES_PER_SAMPLE;
                samples.Add(BitConverter.ToDouble(buffer, chunkDataStartIndex));
            }

            return (triggerMarker, samples);
        }
    }
}
