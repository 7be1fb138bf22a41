/*
 * Frequency set choices numbered 0 to 7, with Custom last at 7.
 */
namespace EldaDex.API.Enums;

public enum FrequencySet
{
    A = 0,
    B = 1,
    C = 2,
    D = 3,
    MFG1 = 4,
    MFG2 = 5,
    MFG3 = 6,
    Custom = 7,
}
