/*
 * Maps the three CentroOutputTriggerType members, disabled, falling edge and rising edge, one to
 * one onto the OutputTriggerType members of the same names through EnumHelper.
 */
using static SolmeLix.Utils.OutputTrigger;
using IxdaVik.Enums;

namespace EldaDex.API.Enums;

public class CentroOutputTriggerTypeConverter : EnumHelper<CentroOutputTriggerType, OutputTriggerType>
{
    protected override Dictionary<CentroOutputTriggerType, OutputTriggerType> Conversions { get; } = new()
    {
        { CentroOutputTriggerType.DISABLED, OutputTriggerType.DISABLED },
        { CentroOutputTriggerType.FALLING_EDGE, OutputTriggerType.FALLING_EDGE },
        { CentroOutputTriggerType.RISING_EDGE, OutputTriggerType.RISING_EDGE }
    };
}
