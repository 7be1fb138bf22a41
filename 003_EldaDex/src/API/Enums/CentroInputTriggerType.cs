/*
 * Input trigger modes with explicit values: 0 disables, members naming both A and B take 1 to 5,
 * and the rest take 51 to 55.
 */
namespace EldaDex.API.Enums;

public enum CentroInputTriggerType
{
    DISABLED = 0,
    A_START_FALLING_B_STOP_FALLING = 1,
    A_START_FALLING_B_STOP_RISING = 2,
    A_START_RISING_B_STOP_FALLING = 3,
    A_START_RISING_B_STOP_RISING = 4,
    A_B_EVENT_MARKING = 5,
    A_START_STOP_FALLING = 51,
    A_START_STOP_RISING = 52,
    WINDOW_POSITIVE_LOGIC = 53,
    WINDOW_NEGATIVE_LOGIC = 54,
    A_EVENT_MARKING = 55
}
