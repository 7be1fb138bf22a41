/*
 * Immutable input trigger settings, with two channels and three pulse counts, converted to and
 * from the library InputTrigger through a static type converter. Building from an InputTrigger
 * reads only its type and both channels and sets every pulse count to 0.
 */
using SolmeLix.Utils;
using EldaDex.API.Enums;

namespace EldaDex.API.Triggers;

public class CentroInputTrigger
{
    public CentroInputTrigger() : this(CentroInputTriggerType.DISABLED, new CentroTriggerChannelSettings(), new CentroTriggerChannelSettings(), 0, 0, 0) { }

    public CentroInputTrigger(InputTrigger inputTrigger) : this(_inputTriggerTypeConverter.ToEnum(inputTrigger.Type), new CentroTriggerChannelSettings(inputTrigger.ChannelA), new CentroTriggerChannelSettings(inputTrigger.ChannelB), 0, 0, 0) { }

    /// <summary>
    /// Pulse counts are bytes, so each ranges from 0 to 255, defaulting to 0.
    /// </summary>
    public CentroInputTrigger(CentroInputTriggerType type, CentroTriggerChannelSettings chanA, CentroTriggerChannelSettings chanB, byte pulseBeforeStart = 0, byte pulseBetweenStartStop = 0, byte pulseAfterStop = 0)
    {
        Type = type;
        ChannelA = chanA;
        ChannelB = chanB;
        PulseBeforeStart = pulseBeforeStart;
        PulseBetweenStartStop = pulseBetweenStartStop;
        PulseAfterStop = pulseAfterStop;
    }

    public CentroInputTriggerType Type { get; }

    public CentroTriggerChannelSettings ChannelA { get; }

    public CentroTriggerChannelSettings ChannelB { get; }

    public byte PulseBeforeStart { get; }

    public byte PulseBetweenStartStop { get; }

    public byte PulseAfterStop { get; }

    /// <summary>
    /// The three trailing arguments are always 0, so the Pulse properties are not carried into the
    /// result; only the type and both channels are converted.
    /// </summary>
    public InputTrigger ToApi()
    {
        var apiType = _inputTriggerTypeConverter.ToOther(Type);
        return new InputTrigger(
            apiType,
            ChannelA.ToApi(),
            ChannelB.ToApi(),
            0,
            0,
            0);
    }

    private static readonly CentroInputTriggerTypeConverter _inputTriggerTypeConverter = new();
}
