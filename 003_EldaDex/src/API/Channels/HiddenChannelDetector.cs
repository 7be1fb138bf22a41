/*
 * Reports whether a channel should be hidden, which is true only for analog-in and auxiliary
 * channel types.
 */
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace EldaDex.API.Channels
{
    public class HiddenChannelDetector
    {
        public static bool ShouldBeHidden(Channel channel)
        {
            return channel.Type == ChannelTypes.AnalogIn
                || channel.Type == ChannelTypes.Auxiliary;
        }
    }
}
