// Stand-in for the device SDK (namespace SolmeLix.DataConverters): per-channel converters that
// turn the samples of one data frame into (time, value) pairs. Device-free: review and export of
// recorded trials run through them.
namespace SolmeLix.DataConverters
{
    /// <summary>
    /// Converts the samples a channel delivered in one data frame into time-value pairs. Times are
    /// in seconds, measured from the start trigger.
    /// </summary>
    public abstract class ChannelYTConverterBase
    {
        /// <param name="frameIndex">The global index of the data frame.</param>
        /// <param name="frameInterval">The duration of one data frame, in seconds.</param>
        /// <param name="frameOffset">The offset, in seconds, the frame reported its samples with.</param>
        /// <param name="startTriggerTime">The start trigger time, in seconds.</param>
        internal abstract List<(double Time, double Value)> Convert(int frameIndex, double frameInterval, double frameOffset, List<double> samples, double startTriggerTime);
    }

    /// <summary>
    /// A channel that delivers the same number of samples in every data frame, at a fixed sample
    /// interval.
    /// </summary>
    public class FixedSamplingChannelYTConverter : ChannelYTConverterBase
    {
        private readonly double _sampleInterval;
        private readonly double _channelOffset;
        private readonly int _sensorOffsetNumberOfSamples;

        public FixedSamplingChannelYTConverter(double sampleInterval, double channelOffset, int sensorOffsetNumberOfSamples)
        {
            _sampleInterval = sampleInterval;
            _channelOffset = channelOffset;
            _sensorOffsetNumberOfSamples = sensorOffsetNumberOfSamples;
        }

        internal override List<(double Time, double Value)> Convert(int frameIndex, double frameInterval, double frameOffset, List<double> samples, double startTriggerTime)
        {
            // Every frame holds as many samples as this one, so frame 3 with 4 samples starts at
            // sample 12.
            long firstSample = (long)frameIndex * samples.Count;
            return ToTimeValues(firstSample, samples, startTriggerTime);
        }

        private protected List<(double Time, double Value)> ToTimeValues(long firstSample, List<double> samples, double startTriggerTime)
        {
            var result = new List<(double Time, double Value)>(samples.Count);
            for (int i = 0; i < samples.Count; i++)
            {
                var time = _channelOffset + (firstSample + i - _sensorOffsetNumberOfSamples) * _sampleInterval - startTriggerTime;
                result.Add((time, samples[i]));
            }
            return result;
        }

        private protected double SampleInterval => _sampleInterval;
    }

    /// <summary>
    /// A channel sampled at a fixed interval that does not divide the frame interval, so the number
    /// of samples varies from frame to frame.
    /// </summary>
    public class UnalignedChannelYTConverter : FixedSamplingChannelYTConverter
    {
        public UnalignedChannelYTConverter(double sampleInterval, double channelOffset, int sensorOffsetNumberOfSamples)
            : base(sampleInterval, channelOffset, sensorOffsetNumberOfSamples)
        {
        }

        internal override List<(double Time, double Value)> Convert(int frameIndex, double frameInterval, double frameOffset, List<double> samples, double startTriggerTime)
        {
            // The samples delivered before this frame are those sampled during the earlier
            // frames: 13.5 samples per frame give 14 before frame 1 and 27 before frame 2.
            long firstSample = (long)Math.Ceiling(frameIndex * frameInterval / SampleInterval - 1e-9);
            return ToTimeValues(firstSample, samples, startTriggerTime);
        }
    }

    /// <summary>
    /// A channel that delivers a varying number of samples per frame, spread evenly over the frame
    /// after the frame's offset.
    /// </summary>
    public class VariableSamplingChannelYTConverter : ChannelYTConverterBase
    {
        internal override List<(double Time, double Value)> Convert(int frameIndex, double frameInterval, double frameOffset, List<double> samples, double startTriggerTime)
        {
            // With an offset of 0.0015 s and 4 samples in a 0.0135 s frame, samples are 0.003 s
            // apart, starting 0.0015 s into the frame.
            var sampleTime = (frameInterval - frameOffset) / samples.Count;
            var frameStart = frameIndex * frameInterval + frameOffset;
            var result = new List<(double Time, double Value)>(samples.Count);
            for (int i = 0; i < samples.Count; i++)
            {
                result.Add((frameStart + i * sampleTime - startTriggerTime, samples[i]));
            }
            return result;
        }
    }
}
