using FileReader.Shpf.DataStream;
using System;
using System.Collections.Generic;

namespace FileReader.Utility.DataConverters.Models
{
    /// <summary>
    /// Contains information regarding the trial to translate from and where to place the triggers on the output data.
    /// </summary>
    public class TrialInfo
    {
        internal IReadOnlyDictionary<Guid, ChannelInfoBase> ChannelInfo { get; }

        internal IDataStream Data { get; }

        /// <summary>
        /// Stays 0 unless SetStartTriggerOffset is called.
        /// </summary>
        internal ushort StartTriggerOffset { get; private set; }

        internal ushort StopTriggerOffset { get; private set; }

        public TrialInfo(IReadOnlyDictionary<Guid, ChannelInfoBase> channelInfo, IDataStream data)
        {
            ChannelInfo = channelInfo;
            Data = data;
            // The stop offset starts at 13499 when the caller never sets one; the start offset has
            // no such default.
            StopTriggerOffset = 13499;//A good default
        }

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
