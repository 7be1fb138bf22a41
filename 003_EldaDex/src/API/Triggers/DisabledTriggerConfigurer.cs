/*
 * A legacy trigger configurer with the start, stop and output triggers all off.
 */
namespace EldaDex.API.Triggers;

public class DisabledTriggerConfigurer : LegacyBaseTriggerConfigurer
{
    public DisabledTriggerConfigurer() : base(false, false, false)
    {
    }
}
