/*
 * Static checks that decide how an export treats its data: whether the chosen frame range trims
 * the stream, whether variable-timing channels would be upsampled, and whether only
 * variable-timing channels get resampled.
 */
using SolmeLix.Utils;
using EldaDex.Models;
using FileReader.Interface;
using FileReader.Shpf;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaDex.FileManagement.Utility
{
    internal class DataAnalyzer
    {
        static internal bool IsTrimmingData(int startFrameIndex, int numConcatenatedFrames, IDataStream dataStream)
        {
            // Trimming applies if the range starts after frame 0 or covers fewer frames than the
            // stream's total; start 0 with the full total returns false.
            return startFrameIndex > 0 || numConcatenatedFrames < dataStream.TotalNumConcatenatedFrames;
        }
        static internal bool IsUpsamplingData(bool isSyncSamplingRates, IEnumerable<IFileComponent> components)
        {
            var variableChannels = components.SelectMany(c => c.FileChannels).Where(ch => ch.ChannelTiming == FileReader.Shpf.Enums.ChannelTiming.Variable);
            var variableSampleRates = variableChannels.Select(c => c.SampleRate).Distinct().ToList();
            // Needs sync enabled and at least two distinct variable-channel rates; rates of 1000
            // and 2000 give true, while a single shared rate gives false.
            return isSyncSamplingRates && variableSampleRates.Count() > 1;
        }
        static internal bool IsResamplingVariableDataOnly(IEnumerable<IFileComponent> components, bool isSyncSamplingRates, bool resampleVariableChannels)
        {
            var regularTimingChannels = components.SelectMany(c => c.FileChannels).Where(ch => ch.ChannelTiming == FileReader.Shpf.Enums.ChannelTiming.Regular);

            // True only if no upsampling occurs, variable channels are set to be resampled, and at
            // least one Regular-timing channel exists.
            return !IsUpsamplingData(isSyncSamplingRates, components) && resampleVariableChannels && regularTimingChannels.Count() > 0;
        }
    }
}
