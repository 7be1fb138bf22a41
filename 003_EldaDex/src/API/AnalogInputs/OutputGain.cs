/*
 * Names output gain settings as byte values numbered 0 to 7 in declaration order.
 */
using D = SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings.OutputGain;

namespace EldaDex.API.AnalogInputs;

public enum OutputGain : byte
{
    V1,
    V1_375,
    V1_25,
    V0,
    V2,
    OUTPUT_GAIN_X0_5,
    OUTPUT_GAIN_X0_25,
    OUTPUT_GAIN_X1
}
