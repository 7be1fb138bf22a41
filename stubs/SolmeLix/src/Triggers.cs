// Stand-in for the device SDK (namespace SolmeLix.Utils): trigger settings of a base station.
// Plain value types: two settings are equal when all their values are.
using SolmeLix.EvrelixDevices;

namespace SolmeLix.Utils
{
    public record TriggerChannelSettings
    {
        public TriggerChannelSettings(bool is5Volts, byte channelNumber)
        {
            Voltage = (byte)(is5Volts ? 0 : 1);
            ChannelNumber = channelNumber;
        }

        /// <summary>
        /// For reading stored settings back (TriggerStorage): the values are set by name.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        private TriggerChannelSettings()
        {
        }

        /// <summary>
        /// 0 for 5 V, 1 for 3.3 V.
        /// </summary>
        public byte Voltage { get; init; }

        public byte ChannelNumber { get; init; }
    }

    public record InputTrigger
    {
        public enum InputTriggerType
        {
            DISABLED, A_START_FALLING_B_STOP_FALLING, A_START_FALLING_B_STOP_RISING, A_START_RISING_B_STOP_FALLING,
            A_START_RISING_B_STOP_RISING, A_B_EVENT_MARKING, A_START_STOP_FALLING, A_START_STOP_RISING,
            WINDOW_POSITIVE_LOGIC, WINDOW_NEGATIVE_LOGIC, A_EVENT_MARKING
        }

        public InputTrigger(InputTriggerType type, TriggerChannelSettings channelA, TriggerChannelSettings channelB, byte pulseBeforeStart, byte pulseBetweenStartStop, byte pulseAfterStop)
        {
            Type = type;
            ChannelA = channelA;
            ChannelB = channelB;
            PulseBeforeStart = pulseBeforeStart;
            PulseBetweenStartStop = pulseBetweenStartStop;
            PulseAfterStop = pulseAfterStop;
        }

        public InputTriggerType Type { get; init; }

        public TriggerChannelSettings ChannelA { get; init; }

        public TriggerChannelSettings ChannelB { get; init; }

        public byte PulseBeforeStart { get; init; }

        public byte PulseBetweenStartStop { get; init; }

        public byte PulseAfterStop { get; init; }

        public bool PushButton1Start { get; init; }

        public bool PushButton2Stop { get; init; }
    }

    public record OutputTrigger
    {
        public enum OutputTriggerType
        {
            DISABLED, RISING_EDGE, FALLING_EDGE
        }

        public OutputTrigger(OutputTriggerType type, TriggerChannelSettings channel, int pulseDuration)
        {
            Type = type;
            Channel = channel;
            PulseDuration = pulseDuration;
        }

        public OutputTriggerType Type { get; init; }

        public TriggerChannelSettings Channel { get; init; }

        public int PulseDuration { get; init; }
    }

    public record BeaconSync
    {
        public BeaconSync()
        {
        }

        public BeaconSync(bool division, int periodModifier, TriggerChannelSettings channel, int phaseShift)
        {
            IsEnabled = true;
            Division = division;
            PeriodModifier = periodModifier;
            Channel = channel;
            PhaseShift = phaseShift;
        }

        public TriggerChannelSettings Channel { get; set; }

        public bool IsEnabled { get; init; }

        public bool Division { get; init; }

        /// <summary>
        /// 1 (the 13.5 ms period) unless given.
        /// </summary>
        public int PeriodModifier { get; init; } = 1;

        public int PhaseShift { get; init; }
    }

    /// <summary>
    /// The trigger state of a data source configuration.
    /// </summary>
    public class TrignoTrigger
    {
        public InputTrigger InTrigger { get; set; }

        public OutputTrigger StartOutTrigger { get; set; }

        public OutputTrigger StopOutTrigger { get; set; }

        public BeaconSync BeaconSyncTrigger { get; set; }

        public bool StartTrig { get; set; }

        public bool StopTrig { get; set; }

        public bool EventButton1 { get; set; }

        public bool EventButton2 { get; set; }

        public bool OutputArmed { get; set; }

        public void SetStart(bool isEnabled) => StartTrig = isEnabled;

        public void SetStop(bool isEnabled) => StopTrig = isEnabled;
    }

    public static class TimeAlignmentUtility
    {
        /// <summary>
        /// Sets the skew of a data source; only a connected data source has one.
        /// </summary>
        public static void ChangeSkew(SourceType sourceType, ushort skew)
        {
        }
    }
}
