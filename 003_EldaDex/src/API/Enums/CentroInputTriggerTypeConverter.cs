/*
 * Maps each CentroInputTriggerType to the InputTriggerType of the same name through the EnumHelper
 * base. The members cover disabled, start/stop edge combinations on inputs A and B, event marking
 * and window logic.
 */
using static SolmeLix.Utils.InputTrigger;
using IxdaVik.Enums;

namespace EldaDex.API.Enums;

public class CentroInputTriggerTypeConverter : EnumHelper<CentroInputTriggerType, InputTriggerType>
{
    /// <summary>
    /// The pairs are listed explicitly, one entry per member name, eleven in all, so a member added
    /// to either enum needs its own entry here.
    /// </summary>
    protected override Dictionary<CentroInputTriggerType, InputTriggerType> Conversions { get; } = new()
    {
        { CentroInputTriggerType.DISABLED, InputTriggerType.DISABLED },
        { CentroInputTriggerType.A_START_FALLING_B_STOP_FALLING, InputTriggerType.A_START_FALLING_B_STOP_FALLING },
        { CentroInputTriggerType.A_START_FALLING_B_STOP_RISING, InputTriggerType.A_START_FALLING_B_STOP_RISING },
        { CentroInputTriggerType.A_START_RISING_B_STOP_FALLING, InputTriggerType.A_START_RISING_B_STOP_FALLING },
        { CentroInputTriggerType.A_START_RISING_B_STOP_RISING, InputTriggerType.A_START_RISING_B_STOP_RISING },
        { CentroInputTriggerType.A_B_EVENT_MARKING, InputTriggerType.A_B_EVENT_MARKING },
        { CentroInputTriggerType.A_START_STOP_FALLING, InputTriggerType.A_START_STOP_FALLING },
        { CentroInputTriggerType.A_START_STOP_RISING, InputTriggerType.A_START_STOP_RISING },
        { CentroInputTriggerType.WINDOW_POSITIVE_LOGIC, InputTriggerType.WINDOW_POSITIVE_LOGIC },
        { CentroInputTriggerType.WINDOW_NEGATIVE_LOGIC, InputTriggerType.WINDOW_NEGATIVE_LOGIC },
        { CentroInputTriggerType.A_EVENT_MARKING, InputTriggerType.A_EVENT_MARKING }
    };
}
