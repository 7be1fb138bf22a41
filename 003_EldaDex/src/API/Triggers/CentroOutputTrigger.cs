/*
 * Immutable output trigger settings (type, channel and pulse duration) converted to and from the
 * library OutputTrigger. The default is DISABLED, with a default channel and a pulse duration of
 * -1.
 */
using SolmeLix.Utils;
using EldaDex.API.Enums;

namespace EldaDex.API.Triggers;

public class CentroOutputTrigger
{
    public CentroOutputTrigger() : this(CentroOutputTriggerType.DISABLED, new CentroTriggerChannelSettings(), -1) { }

    /// <summary>
    /// Only the type and channel are read from the library object; the pulse duration is set to -1
    /// regardless.
    /// </summary>
    public CentroOutputTrigger(OutputTrigger outputTrigger) : this(_outputTriggerTypeConverter.ToEnum(outputTrigger.Type), new CentroTriggerChannelSettings(outputTrigger.Channel), -1) { }

    public CentroOutputTrigger(CentroOutputTriggerType type, CentroTriggerChannelSettings channel, int pulse = -1)
    {
        Type = type;
        Channel = channel;
        PulseDuration = pulse;
    }

    public CentroOutputTriggerType Type { get; }

    public CentroTriggerChannelSettings Channel { get; }

    public int PulseDuration { get; }

    public OutputTrigger ToApi()
    {
        var apiType = _outputTriggerTypeConverter.ToOther(Type);
        // The stored PulseDuration is passed through unchanged.
        return new OutputTrigger(apiType, Channel.ToApi(), PulseDuration);
    }

    private static readonly CentroOutputTriggerTypeConverter _outputTriggerTypeConverter = new();
}
