/*
 * One trigger channel: a voltage flag and a channel index accepted only from 0 through 4.
 */
using SolmeLix.Utils;

namespace EldaDex.API.Triggers;

public class CentroTriggerChannelSettings
{
    public CentroTriggerChannelSettings() : this(false, 0) { }

    /// <summary>
    /// Is5Volts is true only when Voltage equals 0; a null settings object gives false and index 0.
    /// </summary>
    public CentroTriggerChannelSettings(TriggerChannelSettings settings) : this(settings?.Voltage == 0, settings?.ChannelNumber ?? 0) { }

    public CentroTriggerChannelSettings(bool is5Volts, byte channelIndex)
    {
        Is5Volts = is5Volts;
        // An index above 4 is not rejected: ChannelIndex keeps its default of 0, so 7 becomes 0.
        if (channelIndex >= 0 && channelIndex <= 4)
        {
            ChannelIndex = channelIndex;
        }
    }

    public bool Is5Volts { get; }

    public byte ChannelIndex { get; }

    public TriggerChannelSettings ToApi() => new(Is5Volts, ChannelIndex);
}
