namespace TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput
{
    /// <summary>
    /// Stored as a byte; each value names a set of analog inputs in order.
    /// </summary>
    public enum EnabledAnalogInChannels : byte { None, Mic, One, OneToTwo, OneToFour, OneToSix }
}
