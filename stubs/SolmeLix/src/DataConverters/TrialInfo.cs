// Stand-in for the device SDK (namespace SolmeLix.DataConverters.Models): what a static YT
// conversion needs to know about a trial. Device-free.
namespace SolmeLix.DataConverters.Models
{
    /// <summary>
    /// The channels of a trial, its length in data frames and its trigger offsets.
    /// </summary>
    public class TrialInfo
    {
        /// <summary>
        /// The offset, in microseconds, that stands for a trial with no stop trigger.
        /// </summary>
        internal const ushort NO_STOP_TRIGGER = 13499;

        public TrialInfo(IReadOnlyDictionary<Guid, ChannelYTConverterBase> channelInformationsByChannelId, int numberOfTotalFrames, int numberOfFramesPerDataReceived)
        {
            ChannelInformationsByChannelId = channelInformationsByChannelId;
            NumberOfTotalFrames = numberOfTotalFrames;
            NumberOfFramesPerDataReceived = numberOfFramesPerDataReceived;
            StopTriggerOffset = NO_STOP_TRIGGER;
        }

        internal IReadOnlyDictionary<Guid, ChannelYTConverterBase> ChannelInformationsByChannelId { get; }

        /// <summary>
        /// The number of data frames (each holding NumberOfFramesPerDataReceived device frames).
        /// </summary>
        internal int NumberOfTotalFrames { get; }

        internal int NumberOfFramesPerDataReceived { get; }

        internal ushort StartTriggerOffset { get; private set; }

        internal ushort StopTriggerOffset { get; private set; }

        public void SetStartTriggerOffset(ushort offset)
        {
            StartTriggerOffset = offset;
        }

        public void SetStopTriggerOffset(ushort offset)
        {
            StopTriggerOffset = offset;
        }
    }
}
