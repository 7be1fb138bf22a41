using FileReader.Utility.DataConverters.Models;
using System;
using System.Collections.Generic;

namespace FileReader.Utility.DataConverters
{
    /// <summary>
    /// A utility class that iteratively converts static (non-streaming) data to YT time series data.
    /// </summary>
    public class StaticDataYTConverter
    {
        private readonly YTDataConverter _converter;

        private readonly TrialInfo _trialInfo;

        private int _numParsedFrames;

        /// <summary>
        /// Constructs a new instance of the <see cref="StaticDataYTConverter"/> class.
        /// </summary>
        public StaticDataYTConverter(TrialInfo trial)
        {
            // Both trigger times are set once here, and the converter rejects any second set.
            _converter = new(trial.ChannelInfo);
            _converter.SetStartTriggerTime(trial.StartTriggerOffset);
            _converter.SetStopTriggerTime(trial.StopTriggerOffset);
            _trialInfo = trial;
        }

        /// <summary>
        /// With this constructor no converter or trial is set, so the data methods fail.
        /// </summary>
        public StaticDataYTConverter()
        {

        }

        /// <summary>
        /// Gives the YT data for all frames in a trial data stream.
        /// </summary>
        /// <returns>A collection of YT data in the provided trials frame order.</returns>
        public List<(double Time, double Value)>[] GetChannelYTData(Guid guid)
        {
            // One list is kept for each frame across all concatenated data, in frame order.
            var dataArray = new List<(double Time, double Value)>[_trialInfo.Data.TotalNumConcatenatedFrames];
            List<Guid> guids = [guid];
            for (int frameIndex = 0; frameIndex < _trialInfo.Data.TotalNumConcatenatedFrames; frameIndex++)
            {
                // The counter persists across calls, so only the first GetYTData or
                // GetChannelYTData call ever marks a last frame.
                bool isLastFrame = ++_numParsedFrames == _trialInfo.Data.TotalNumConcatenatedFrames;
                // A single frame is requested for a single GUID, so index 0 and that key are
                // always present.
                var (offset, samples) = _trialInfo.Data.GetData(frameIndex, 1, guids)[0][guid]; // this should only have one entry, we're going to pull it directly
                dataArray[frameIndex] = _converter.ParseChannelYT(new ChannelFrameData(
                    guid,
                    offset,
                    samples),
                    isLastFrame);
            }
            return dataArray;
        }

        /// <summary>
        /// Gives the converted YT data for all frames in a trial data stream.
        /// </summary>
        /// <returns>A collection of YT data organized by channel and time.</returns>
        public Dictionary<Guid, List<(double Time, double Value)>>[] GetYTData()
        {
            var dataArray = new Dictionary<Guid, List<(double Time, double Value)>>[_trialInfo.Data.TotalNumConcatenatedFrames];
            for (int frameIndex = 0; frameIndex < _trialInfo.Data.TotalNumConcatenatedFrames; frameIndex++)
            {
                // The shared counter must reach the total on the final frame so the stop trigger
                // is applied there.
                bool isLastFrame = ++_numParsedFrames == _trialInfo.Data.TotalNumConcatenatedFrames;
                var frameData = _trialInfo.Data.GetData(frameIndex, 1)[0];
                // The converter's own frame count advances on each Parse call, which moves
                // stop-trigger timing forward by one frame each time.
                dataArray[frameIndex] = _converter.Parse(ConvertToChannelFrameData(frameData), isLastFrame);
            }
            return dataArray;
        }

        private IEnumerable<ChannelFrameData> ConvertToChannelFrameData(Dictionary<Guid, (ushort Offset, List<double> Samples)> channelData)
        {
            foreach (var pair in channelData)
            {
                Guid guid = pair.Key;
                var (offset, samples) = pair.Value;
                // The sequence is lazy, so the channel data is read as Parse walks it.
                yield return new(guid, offset, samples);
            }
        }
    }
}
