/*
 * Output trigger modes: 0 disables, 1 selects the falling edge and 2 the rising edge.
 */
namespace EldaDex.API.Enums;

public enum CentroOutputTriggerType
{
    DISABLED = 0,
    FALLING_EDGE = 1,
    RISING_EDGE = 2,
}
