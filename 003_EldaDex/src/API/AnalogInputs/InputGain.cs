
/*
 * Names input gain settings as byte values numbered in declaration order, with no aliases, so
 * V1_16 is 0, V0_2 is 20 and INPUT_GAIN_X64 is 32.
 */
namespace EldaDex.API.AnalogInputs;

public enum InputGain : byte
{
    V1_16,
    V1_8,
    V1_4,
    V1_2,
    V1,
    V2,
    V4,
    V8,
    V16,
    V32,
    V64,
    V128,
    V10,
    V5,
    V1_6,
    V1_5,
    V1_9,
    V0_09,
    V0_055,
    V0_08,
    V0_2,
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
