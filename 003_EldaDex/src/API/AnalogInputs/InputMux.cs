/*
 * Names input multiplexer settings as byte values numbered 0 to 11; the first six share their
 * names with the device-side InputMux members.
 */
using D = SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings.InputMux;

namespace EldaDex.API.AnalogInputs;

public enum InputMux : byte
{
    Channel1,
    Channel2,
    ShortNoninvertingAndInvertingInputsTogetherOnFEM,
    FEMsInternalTestMultiplierAVssByDefault,
    ShortADCInputsInternally,
    ShortADCOutputsInternallyAndConnectToANIP,
    NORMAL_DIFF,
    MIGHT_INPUT,
    INTERNAL,
    REVERSED_DIFF,
    SINGLE_ENDED,
    TEST_SIGNAL
}
