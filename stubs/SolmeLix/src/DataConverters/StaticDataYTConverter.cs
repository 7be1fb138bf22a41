// Stand-in for the device SDK (namespace SolmeLix.DataConverters): converts recorded (static)
// trial data into YT time series. Device-free: review, export and analytics run through it.
using SolmeLix.DataConverters.Models;
using SolmeLix.DataConverters.Utility;

namespace SolmeLix.DataConverters
{
    /// <summary>
    /// Converts data frames of a recorded trial, read from any position, into (time, value) pairs
    /// per channel. Times are in seconds from the start trigger; samples of the last frame that
    /// lie after the stop trigger get the time -1.
    /// </summary>
    public class StaticDataYTConverter
    {
        /// <summary>
        /// The time given to samples after the stop trigger.
        /// </summary>
        private const double OUTSIDE_OF_TRIGGER_TIME = -1;

        private readonly TrialInfo _trialInfo;
        private readonly double _frameInterval;
        private readonly double _startTriggerTime;
        private readonly double _stopTime;

        public StaticDataYTConverter(TrialInfo trialInfo)
        {
            _trialInfo = trialInfo;
            _frameInterval = trialInfo.NumberOfFramesPerDataReceived * TimeStampToFrameNumberOffsetConverter.FRAME_INTERVAL;
            _startTriggerTime = TimeStampToFrameNumberOffsetConverter.ToSeconds(trialInfo.StartTriggerOffset);
            // The stop comes during the last device frame of the trial, at the stop offset.
            var lastFrame = trialInfo.NumberOfTotalFrames * trialInfo.NumberOfFramesPerDataReceived - 1;
            _stopTime = lastFrame * TimeStampToFrameNumberOffsetConverter.FRAME_INTERVAL
                        + TimeStampToFrameNumberOffsetConverter.ToSeconds(trialInfo.StopTriggerOffset)
                        - _startTriggerTime;
        }

        /// <summary>
        /// Converts every data frame given.
        /// </summary>
        /// <param name="data">Consecutive data frames of the trial.</param>
        /// <param name="firstDataFrameGlobalFrameIndex">The trial's index of the first frame given.</param>
        public Dictionary<Guid, List<(double x, double y)>>[] GetYTData(Dictionary<Guid, (ushort bundleSize, List<double> sensorTimestamps)>[] data, int firstDataFrameGlobalFrameIndex)
        {
            return GetYTData(data, firstDataFrameGlobalFrameIndex, 0, data.Length);
        }

        /// <summary>
        /// Converts numberOfFrames data frames, starting at startIndex within the given data.
        /// </summary>
        /// <param name="data">Consecutive data frames of the trial.</param>
        /// <param name="firstDataFrameGlobalFrameIndex">The trial's index of data[0].</param>
        public Dictionary<Guid, List<(double x, double y)>>[] GetYTData(Dictionary<Guid, (ushort bundleSize, List<double> sensorTimestamps)>[] data, int firstDataFrameGlobalFrameIndex, int startIndex, int numberOfFrames)
        {
            var result = new Dictionary<Guid, List<(double x, double y)>>[numberOfFrames];
            for (int i = 0; i < numberOfFrames; i++)
            {
                var frameIndex = firstDataFrameGlobalFrameIndex + startIndex + i;
                var isLastFrame = frameIndex == _trialInfo.NumberOfTotalFrames - 1;
                var frame = new Dictionary<Guid, List<(double x, double y)>>();
                foreach (var (channelId, (offset, samples)) in data[startIndex + i])
                {
                    var values = _trialInfo.ChannelInformationsByChannelId[channelId].Convert(
                        frameIndex, _frameInterval, TimeStampToFrameNumberOffsetConverter.ToSeconds(offset), samples, _startTriggerTime);
                    if (isLastFrame)
                    {
                        for (int s = 0; s < values.Count; s++)
                        {
                            if (values[s].Time > _stopTime)
                            {
                                values[s] = (OUTSIDE_OF_TRIGGER_TIME, values[s].Value);
                            }
                        }
                    }
                    frame.Add(channelId, values);
                }
                result[i] = frame;
            }
            return result;
        }
    }
}
