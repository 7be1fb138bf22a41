// Stand-in for the device SDK (namespace SolmeLix.DataConverters.Utility): conversions between
// device frame positions and times. Device-free.
namespace SolmeLix.DataConverters.Utility
{
    /// <summary>
    /// Converts between a time in seconds and a position given as a device frame number and an
    /// offset in microseconds within that frame, taking the start trigger into account.
    /// </summary>
    public class TimeStampToFrameNumberOffsetConverter
    {
        /// <summary>
        /// The interval between device frames, in seconds.
        /// </summary>
        internal const double FRAME_INTERVAL = 0.0135;

        /// <summary>
        /// The largest offset within a frame, in microseconds.
        /// </summary>
        internal const ushort MAX_OFFSET = 13499;

        private readonly double _startTriggerTime;

        public TimeStampToFrameNumberOffsetConverter(bool isStartTriggerEnabled, ushort startTriggerOffset)
        {
            _startTriggerTime = isStartTriggerEnabled ? ToSeconds(startTriggerOffset) : 0;
        }

        /// <summary>
        /// Frame 10 at offset 500 with a start trigger at offset 1000 gives 0.135 + 0.0005 - 0.001 = 0.1345 s.
        /// </summary>
        public double ConvertToTimeStamp((uint FrameNumber, ushort Offset) position)
        {
            return position.FrameNumber * FRAME_INTERVAL + ToSeconds(position.Offset) - _startTriggerTime;
        }

        /// <summary>
        /// The inverse of <see cref="ConvertToTimeStamp"/>; times before the first frame give frame 0, offset 0.
        /// </summary>
        public (uint FrameNumber, ushort Offset) ConvertToFrameNumberOffset(double timeStamp)
        {
            var time = timeStamp + _startTriggerTime;
            if (time <= 0)
            {
                return (0, 0);
            }
            var frameNumber = (uint)Math.Floor(time / FRAME_INTERVAL);
            var offset = Math.Round((time - frameNumber * FRAME_INTERVAL) * 1_000_000);
            return (frameNumber, (ushort)Math.Min(offset, MAX_OFFSET));
        }

        internal static double ToSeconds(ushort offset)
        {
            if (offset > MAX_OFFSET)
            {
                throw new ArgumentException($"{nameof(offset)} cannot be greater than {MAX_OFFSET}", nameof(offset));
            }
            return offset / 1_000_000.0;
        }
    }

    /// <summary>
    /// Gives a channel's initial offset once frames at the start of a stream are skipped.
    /// </summary>
    public class InitialOffsetCalculator
    {
        /// <summary>
        /// The time, from the first kept frame, of the channel's first sample in it. With a 0.01 s
        /// interval, an offset of 0.002 s and one skipped frame (0.0135 s), the first kept sample
        /// is at 0.022 s, so the offset becomes 0.0085 s.
        /// </summary>
        public double GetInitialOffset(double sampleInterval, double initialOffset, int numberOfSkippedFrames)
        {
            var skippedTime = numberOfSkippedFrames * TimeStampToFrameNumberOffsetConverter.FRAME_INTERVAL;
            if (skippedTime <= initialOffset)
            {
                return initialOffset - skippedTime;
            }
            var skippedSamples = Math.Ceiling((skippedTime - initialOffset) / sampleInterval - 1e-9);
            return initialOffset + skippedSamples * sampleInterval - skippedTime;
        }
    }
}
