/*
 * Sets how many analog input channels are enabled, stored as a byte.
 */
namespace TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput
{
    public enum EnabledAnalogInChannels : byte { None, Mic, One, OneToTwo, OneToFour, OneToSix,
        /// <summary>
        /// Each alias shares its value with a primary name, such as ZERO and None both being 0, so
        /// Enum.ToString may return either name.
        /// </summary>
        ZERO = None, ONE_MIC = Mic, ONE_UNIPOLAR = One, TWO_UNIPOLAR = OneToTwo, FOUR_UNIPOLAR = OneToFour, SIX_UNIPOLAR = OneToSix }
}
