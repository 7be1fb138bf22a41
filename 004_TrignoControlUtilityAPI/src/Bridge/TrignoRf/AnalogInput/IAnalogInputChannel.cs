/*
 * Defines the settings of a single analog input channel and the byte enums it uses for input
 * routing, input gain and output gain. Each enum has two groups of names. In InputMux and
 * InputGain the first group has explicit numbers and the second group counts on from the last of
 * them. A channel exposes its number, its sample rate and unit, and a named input range with a
 * table from range names to gain pairs.
 */
namespace TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput
{
    public enum InputMux : byte
    {
        Channel1 = 0,
        Channel2 = 1,
        ShortNoninvertingAndInvertingInputsTogetherOnFEM = 2,
        FEMsInternalTestMultiplierAVssByDefault = 3,
        ShortADCInputsInternally = 4,
        ShortADCOutputsInternallyAndConnectToANIP = 5,
        /// <summary>
        /// Counts on from the last explicit value, so NORMAL_DIFF is 6 and TEST_SIGNAL is 11.
        /// </summary>
        NORMAL_DIFF,
        MIGHT_INPUT,
        INTERNAL,
        REVERSED_DIFF,
        SINGLE_ENDED,
        TEST_SIGNAL
    }

    public enum InputGain : byte
    {
        V1_16 = 0,
        V1_8 = 1,
        V1_4 = 2,
        V1_2 = 3,
        V1 = 4,
        V2 = 5,
        V4 = 6,
        V8 = 7,
        V16 = 8,
        V32 = 9,
        V64 = 10,
        V128 = 11,
        /// <summary>
        /// Counts on from V128 = 11, so INPUT_GAIN_X1 is 12 and INPUT_GAIN_X64 is 23.
        /// </summary>
        INPUT_GAIN_X1,
        INPUT_GAIN_X2,
        INPUT_GAIN_X4,
        INPUT_GAIN_X8,
        INPUT_GAIN_X10,
        INPUT_GAIN_X12,
        INPUT_GAIN_X16,
        INPUT_GAIN_X20,
        INPUT_GAIN_X25,
        INPUT_GAIN_X32,
        INPUT_GAIN_X50,
        INPUT_GAIN_X64
    }

    public enum OutputGain : byte
    {
        /// <summary>
        /// No explicit values, so V1 is 0 and OUTPUT_GAIN_X1 is 5.
        /// </summary>
        V1,
        V1_375,
        V1_25,
        OUTPUT_GAIN_X0_5,
        OUTPUT_GAIN_X0_25,
        OUTPUT_GAIN_X1
    }

    public interface IAnalogInputChannel
    {
        string Name { get; set; }

        int ChannelNumber { get; }
        int SampleRate { get; }
        string SampleRateUnit { get; }

        string InputRange { get; set; }
        /// <summary>
        /// Each entry pairs a range name with the input gain and output gain that go with it.
        /// </summary>
        Dictionary<string, Tuple<InputGain, OutputGain>> InputRangeGains { get; }

        InputMux InputMux { get; set; }
        InputGain InputGain { get; set; }
        OutputGain OutputGain { get; set; }

        bool IsEnabled { get; }
    }
}
